/*
 * Holds download-task statistics parsed from a JSON status reply and exposes them through getters.
 * setJsonToObject checks the reply's "ret" code and copies eleven fields from its "resp" object
 * into the instance it is given, which need not be this one. It returns true only when a positive
 * file size was read.
 */
using UnityEngine;
using System;



namespace BriviVia
{
    public class VodTaskInfo
    {
        private long fileSize;
        private int speed;
        private int cdn_speed;
        private int p2p_speed;
        private long downloadBytes;
        private long cdn_download_bytes;
        private long p2p_download_bytes;
        private int peer_res_num;
        private int connect_peer_res_num;
        private int can_download_peer_res_num;
        private int failed_peer_res_num;

        private int total_punch_hole_peer_res_num;
        private int total_punch_hole_success_connect_peer_res_num;
        private int total_punch_hole_icallsomeone_timeout_num;
        private int total_punch_hole_udt_connect_timeout_num;
        private int total_udp_broker_peer_res_num;
        private int total_udp_broker_success_connect_peer_res_num;
        private int total_udp_broker_udt_connect_timeout_num;
        private int total_udp_broker_req_cmd_timout_num;
        private int total_udt_direct_peer_res_num;
        private int total_udt_direct_success_connect_peer_res_num;

        private int total_tcp_broker_peer_res_num;
        private int total_tcp_broker_success_connect_peer_res_num;
        private int total_tcp_broker_req_cmd_timeout_num;
        private int total_tcp_direct_peer_res_num;
        private int total_tcp_direct_success_connect_peer_res_num;

        private int total_getpeersn_cmd_timeout_num;
        private int total_getpeersn_cmd_cancle_num;

        /// <summary>
        /// Callback passed to each GetField call; it logs the name of a field the reply lacks.
        /// </summary>
        private void fieldNotFound(string name)
        {
            BoxLog.debugError("The " + name + " filed is not found");
        }

        public bool setJsonToObject(string resultJson, VodTaskInfo vodTaskInfo)
        {
            // This is a substring test, so any text containing "ret" anywhere passes on to full
            // parsing; null or other text returns false and leaves every field untouched.
            if (resultJson == null || !resultJson.Contains("ret"))
            {
                return false;
            }

            JSONObject jsonObject = new JSONObject(resultJson);
            // Starts at -1, so unless GetField sets it, the branch below treats the reply as
            // failed.
            int ret = -1;
            jsonObject.GetField(ref ret, "ret", fieldNotFound);
            if (ret == 0)
            {
                // If "resp" is absent, the code drops to the reset below and returns false.
                JSONObject resp = jsonObject.GetField("resp");
                if (resp != null)
                {
                    // Each local starts at -1; that -1 is what gets stored when GetField does not
                    // overwrite it.
                    long fileSize = -1;
                    resp.GetField(ref fileSize, "filesize", this.fieldNotFound);
                    vodTaskInfo.fileSize = fileSize;

                    int speed = -1;
                    resp.GetField(ref speed, "speed", this.fieldNotFound);
                    vodTaskInfo.speed = speed;

                    int cdn_speed = -1;
                    resp.GetField(ref cdn_speed, "cdn_speed", this.fieldNotFound);
                    vodTaskInfo.cdn_speed = cdn_speed;

                    int p2p_speed = -1;
                    resp.GetField(ref p2p_speed, "p2p_speed", this.fieldNotFound);
                    vodTaskInfo.p2p_speed = p2p_speed;

                    long downloadBytes = -1;
                    resp.GetField(ref downloadBytes, "downloadBytes", this.fieldNotFound);
                    vodTaskInfo.downloadBytes = downloadBytes;


                    long cdn_download_bytes = -1;
                    resp.GetField(ref cdn_download_bytes, "cdn_download_bytes", this.fieldNotFound);
                    vodTaskInfo.cdn_download_bytes = cdn_download_bytes;

                    long p2p_download_bytes = -1;
                    resp.GetField(ref p2p_download_bytes, "p2p_download_bytes", this.fieldNotFound);
                    vodTaskInfo.p2p_download_bytes = p2p_download_bytes;

                    int peer_res_num = -1;
                    resp.GetField(ref peer_res_num, "peer_res_num", this.fieldNotFound);
                    vodTaskInfo.peer_res_num = peer_res_num;

                    int connect_peer_res_num = -1;
                    resp.GetField(ref connect_peer_res_num, "connect_peer_res_num", this.fieldNotFound);
                    vodTaskInfo.connect_peer_res_num = connect_peer_res_num;

                    int can_download_peer_res_num = -1;
                    resp.GetField(ref can_download_peer_res_num, "can_download_peer_res_num", this.fieldNotFound);
                    vodTaskInfo.can_download_peer_res_num = can_download_peer_res_num;

                    int failed_peer_res_num = -1;
                    resp.GetField(ref failed_peer_res_num, "failed_peer_res_num", this.fieldNotFound);
                    vodTaskInfo.failed_peer_res_num = failed_peer_res_num;

                    // Example: ret 0 with filesize 0 returns false, even though all eleven fields
                    // have already been updated.
                    return (vodTaskInfo.fileSize > 0 ? true : false);
                }
            }
            // Reached when ret is not 0 or resp is missing; only the three speeds are zeroed, and
            // the byte counts and peer counts keep their previous values.
            vodTaskInfo.speed = 0;
            vodTaskInfo.cdn_speed = 0;
            vodTaskInfo.p2p_speed = 0;

            return false;
        }

        public long getFileSize() {
            return fileSize;
        }



        public int getSpeed() {
            return speed;
        }

        public int getCdnSpeed() {
            return cdn_speed;
        }

        public int getP2pSpeed() {
            return p2p_speed;
        }

        public long getDownloadBytes() {
            return downloadBytes;
        }

        public long getCdnDownloadBytes() {
            return cdn_download_bytes;
        }

        public long getP2pDownloadBytes() {
            return p2p_download_bytes;
        }

        public int getPeerResNum() {
            return peer_res_num;
        }

        public int getConnectPeerResNum() {
            return connect_peer_res_num;
        }

        public int getCanDownloadPeerResNum() {
            return can_download_peer_res_num;
        }

        public int getFailPeerResNum() {
            return failed_peer_res_num;
        }

        public int getTotalPunchHoleNum() {
            return total_punch_hole_peer_res_num;
        }

        public int getTotalPunchHoleSuccessConnectNum() {
            return total_punch_hole_success_connect_peer_res_num;
        }

        public int getTotalPunchHoleIcallsomeoneTimeOutNum() {
            return total_punch_hole_icallsomeone_timeout_num;
        }

        public int getTotalPunchHoleConnectTimeoutNum() {
            return total_punch_hole_udt_connect_timeout_num;
        }

        public int getTotalUdpBrokerNum() {
            return total_udp_broker_peer_res_num;
        }

        public int getTotalUdpBrokerSuccessConnectNum() {
            return total_udp_broker_success_connect_peer_res_num;
        }

        public int getTotalUdpBrokerConnectTimeoutNum() {
            return total_udp_broker_udt_connect_timeout_num;
        }

        public int getTotalUdpBrokerReqCmdTimeOutNum() {
            return total_udp_broker_req_cmd_timout_num;
        }

        public int getUdtDirectNum() {
            return total_udt_direct_peer_res_num;
        }

        public int getUdtDirectSuccessConnectNum() {
            return total_udt_direct_success_connect_peer_res_num;
        }

        public int getTcpBrokerNum() {
            return total_tcp_broker_peer_res_num;
        }

        public int getTcpBrokerSuccessConnectNum() {
            return total_tcp_broker_success_connect_peer_res_num;
        }

        public int getTcpBrokerReqCmdTimeOutNum() {
            return total_tcp_broker_req_cmd_timeout_num;
        }

        public int getTcpDirectNum() {
            return total_tcp_direct_peer_res_num;
        }

        public int getTcpDirectSuccessConnectNum() {
            return total_tcp_direct_success_connect_peer_res_num;
        }

        public int getGetPeersnCmdTimeOutNum() {
            return total_getpeersn_cmd_timeout_num;
        }

        public int getGetPeersnCmdCancleNum() {
            return total_getpeersn_cmd_cancle_num;
        }

        public int getCheckSuccTimes() {
            return 0;
        }
        public int getCheckFailTimes() {
            return 0;
        }
        public int getCheckRangeNum() {
            return 0;
        }
        public int getRedispatchRangeNum() {
            return 0;
        }
        public int getMissCheckRangeNum() {
            return 0;
        }
        public int getUnableCheckRangeNum() {
            return 0;
        }
    }
}
