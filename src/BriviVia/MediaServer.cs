/*
 * Wraps the native "runmit_vod" library, which runs a local HTTP media server that other code
 * reaches through 127.0.0.1. InitMediaServer starts the native side with a requested port and
 * cache root, then starts its run loop on a background thread; isInitFinished reports readiness by
 * polling the port the native side is listening on. Play, task-info, download-control, error-info
 * and statistics requests are built as URLs whose src_url query holds the escaped source URL; all
 * but getVodPlayURL are wrapped in a Command and sent through one CommandService created on first
 * use. InitMediaServer must come before any of these, since every URL and the CommandService take
 * their port from the native server. UninitMediaServer stops the native side, waits briefly for
 * the run thread, and releases the command context.
 */
using UnityEngine;
using System;
using System.Threading;

namespace BriviVia
{
    public class MediaServer
    {

        /// <summary>
        /// Evaluated once per instance; it gates the native calls in InitMediaServer,
        /// isInitFinished and UninitMediaServer.
        /// </summary>
        private bool isAndroid = Application.platform == RuntimePlatform.Android;
        private const string pluginName = "runmit_vod";
        private string mSystemPath;
        private CommandService mCommandService;
        /// <summary>
        /// Milliseconds that UninitMediaServer waits on the run thread.
        /// </summary>
        private int TIME_OUT = 1000;
        private string mCachePath;
        private Thread mMediaServerThread;

        // Native export
        [System.Runtime.InteropServices.DllImport (pluginName)]
        private static extern int runmit_vod_init(int port, string rootPath);

        [System.Runtime.InteropServices.DllImport (pluginName)]
        private static extern void runmit_vod_uninit();
        
        [System.Runtime.InteropServices.DllImport (pluginName)]
        private static extern int runmit_vod_run();
        
        [System.Runtime.InteropServices.DllImport (pluginName)]
        private static extern int runmit_vod_get_http_listen_port();

        /// <summary>
        /// Port requested at init; URLs and the CommandService use the port the native side reports
        /// at runtime, not this constant.
        /// </summary>
        private static int MEDIA_SERVER_PORT = 17626;
        private static string MEDIA_SERVER_URL_PREFIX = "http://127.0.0.1:";

        public bool InitMediaServer(string cachePath)
        {
            // Stays -1 off Android, so InitMediaServer returns false there.
            int ret = -1;
            if(isAndroid)
            {
                ret = runmit_vod_init(MediaServer.MEDIA_SERVER_PORT, cachePath);
                
                // The run loop gets its own thread; UninitMediaServer calls runmit_vod_uninit and
                // then joins this thread.
                mMediaServerThread = new Thread(()=>
                {
                    BoxLog.debug("MediaServer media server is running");
                    runmit_vod_run();
                });
                
                // The thread is started whatever runmit_vod_init returned; the return value
                // reports only the init result.
                mMediaServerThread.Start();

                mCachePath = cachePath;
            }

            // A native init result of 0 is read as success.
            return (ret == 0);
        }

        public bool isInitFinished()
        {
            if (isAndroid)
            {
                int port = runmit_vod_get_http_listen_port();
                // A port of 0 is read as "not listening yet", so callers can poll this until it
                // turns true.
                return (port != 0);
            }
            return false;
        }
        
        public static string getMediaServerCachePath()
        {
            // DATA_PATH is concatenated directly, so it must end with a path separator for
            // "mediatemp/" to become a subfolder.
            string path = Androidispacher.DATA_PATH + "mediatemp/";

            BoxLog.debug("The cache path is : " + path);
            // The folder is created only when missing, so repeated calls reuse the same directory.
            if (!System.IO.Directory.Exists(path))
            {
                BoxLog.debug("Create cache path");
                System.IO.Directory.CreateDirectory(path);
            }

            return path;
        }


        /**
         * 关闭Task服务
         */
        public void UninitMediaServer()
        {
            BoxLog.debug("UninitMediaServer");
            if(isAndroid)
            {
                runmit_vod_uninit();
                // Waits at most TIME_OUT (1000 ms); if the thread has not ended by then, the
                // method carries on without it.
                mMediaServerThread.Join(TIME_OUT);
            }
            if (mCommandService != null)
            {
                // Releases the CommandService that getCommandService set up on first use.
                mCommandService.unsetupCommandContext();
            }
        }


        private string getEncodeUrl(string url)
        {
            string finalUrl = null;
            // Rejects null and any string shorter than 5 characters; for example, "a.mp" yields
            // null, and callers pass that null on.
            if (url == null || url.Length < 5)
            {
                BoxLog.debug("url格式错误，url长度小于5");
                return null;
            }
            // Percent-escaping keeps characters such as '&', '?' and '/' in the source URL from
            // breaking up the outer query string.
            finalUrl = WWW.EscapeURL(url);
            BoxLog.debug("The finalUrl is : " + finalUrl);
            return finalUrl;
        }

        public void startPlayTask(string url)
        {
            // The URL is put on the command exactly as given, without going through getEncodeUrl.
            Command cmd = new Command();
            cmd.commandUrl = url;
            cmd.commandType = Command.PLAY_URL_CMD;
            getCommandService().sendCommand(cmd);
        }


        /**
         * 获取播放URL的方法
         * @param String url 视频源的URL
         */
        public string getVodPlayURL(bool isLocal, string url, string cookie, long fileSize)
        {
            string finalUrl = null;

            string encodeUrl = getEncodeUrl(url);

            if (encodeUrl == null)
            {
                return null;
            }
            finalUrl = string.Empty;

            finalUrl += GetMediaServerURLPrefix();
            finalUrl += "/";
            // isLocal picks the PLAY_LOCAL_URL path; otherwise the PLAY_URL_CMD path is used.
            finalUrl +=  (isLocal ? Command.PLAY_LOCAL_URL : Command.PLAY_URL_CMD);
            finalUrl += "?";
            finalUrl += "src_url=";
            finalUrl += encodeUrl;
            
            return finalUrl;
        }



        /**
         * 获取视频任务的信息，成功会通过OnGetVodTask 的 onGetSuccess回调
         * @param OnGetVodTask onVodTaskInfoListener 获取任务信息的回调接口
         * @param string url 视频源的URL
         */
        public void getVodTaskInfo(OnGetVodTask onVodTaskInfoListener, string url) 
        {
            // Yields only the path and query, with no scheme or host; if url is rejected, the
            // command carries a null URL.
            string finalUrl = generateGetVodPlayInfoURL(url);
            Command cmd = new Command();
            cmd.commandUrl = finalUrl;
            cmd.commandType = Command.GET_VOD_TASK_INFO;
            // The listener travels with the command so that the response can be delivered to it.
            cmd.getVodTask = onVodTaskInfoListener;
            getCommandService().sendCommand(cmd);
        }

        /**
         * 生成获取视频任务信息的URL
         * @param url
         *            视频源URL
         * @return
         */
        private string generateGetVodPlayInfoURL(string url) 
        {
            string finalUrl = null;
            string encodeUrl = getEncodeUrl(url);
            if (encodeUrl == null)
            {
                return null;
            }
            finalUrl =  "/" + Command.GET_PLAY_INFO_CMD +"?src_url=" + encodeUrl;
            BoxLog.debug("generateGetVodPlayInfoURL url=" + url + ", finalUrl=" + finalUrl);

            return finalUrl;
        }

        private CommandService getCommandService()
        {
            if (mCommandService == null)
            {
                // Created once, using the port the native server reports at that moment; it is not
                // rebuilt if the port changes later.
                mCommandService = new CommandService("127.0.0.1", runmit_vod_get_http_listen_port());
                mCommandService.setupCommandContext();
            }
            return mCommandService;
        }

        private string GetMediaServerURLPrefix()
        {
            BoxLog.debug("GetMediaServerURLPrefix=" + MediaServer.MEDIA_SERVER_URL_PREFIX + runmit_vod_get_http_listen_port());
            // The port is queried from the native side on every call rather than cached.
            return MediaServer.MEDIA_SERVER_URL_PREFIX + runmit_vod_get_http_listen_port();
        }

        /**
         * 生成停止下载某个视频任务的URL
         * 
         * @param url
         *            视频源URL
         * @return
         */
        private string generateStopVodTaskDownloadURL(string url)
        {
            string finalUrl = null;
            string encodeUrl = getEncodeUrl(url);
            if (encodeUrl == null)
            {
                return null;
            }
            finalUrl = GetMediaServerURLPrefix() + "/" + Command.STOP_DOWNLOAD_CMD
                        + "?src_url="  + encodeUrl;
            BoxLog.debug("generateStopVodTaskDownloadURL url=" + url + ", finalUrl=" + finalUrl);
            return finalUrl;
        }

        /**
         * 生成开始下载某个视频任务的URL
         * 
         * @param url
         *            视频源URL
         * @return
         */
        private string generateStartVodTaskDownloadURL(string url) 
        {
            string finalUrl = null;
            string encodeUrl = getEncodeUrl(url);
            if (encodeUrl == null)
            {
                return null;
            }
            finalUrl = GetMediaServerURLPrefix() + "/" + Command.START_DOWNLOAD_CMD
                        + "?src_url=" + encodeUrl;
            BoxLog.debug("generateStartVodTaskDownloadURL url=" + url + ", finalUrl=" + finalUrl);
            return finalUrl;
        }

        /**
         * 生成停止所有Task的URL
         * 
         * @return
         */
        private string generateStopAllVodTaskURL() 
        {
            // src_url is left empty because the request targets every task rather than one source.
            string finalUrl = GetMediaServerURLPrefix() + "/" + Command.STOP_ALL_VOD_TASK_CMD + "?src_url=";

            BoxLog.debug("generateStopAllVodTaskURL finalUrl=" + finalUrl);
            return finalUrl;
        }

        /**
         * 生成获取某个视频任务报错信息的URL
         * 
         * @param url
         *            视频源URL
         * @return
         */
        private string generateStartVodTaskErrorInfoURL(string url)
        {
            string finalUrl = null;
            string encodeUrl = getEncodeUrl(url);
            if (encodeUrl == null)
            {
                return null;
            }
            finalUrl =  GetMediaServerURLPrefix() + "/" + Command.GET_VOD_ERROR_INFO
                        + "?src_url=" + encodeUrl;
            BoxLog.debug("generateStartVodTaskErroInfoURL url=" + url + ", finalUrl=" + finalUrl);
            return finalUrl;
        }


        public bool stopVodTaskDownload(string url)
        {
            string finalUrl = generateStopVodTaskDownloadURL(url);

            Command cmd = new Command();
            cmd.commandUrl = finalUrl;
            cmd.commandType = Command.STOP_DOWNLOAD_CMD;
            getCommandService().sendCommand(cmd);
            // Returns true whether or not the url was accepted or the command delivered.
            return true;
        }


        public bool startVodTaskDownload(string url) 
        {
            string finalUrl = generateStartVodTaskDownloadURL(url);

            Command cmd = new Command();
            cmd.commandUrl = finalUrl;
            cmd.commandType = Command.START_DOWNLOAD_CMD;
            getCommandService().sendCommand(cmd);

            return true;
        }

        /**
         * 停止所有Task的下载
         * @return
         */
        public bool stopAllVodTask() 
        {
            string finalUrl = generateStopAllVodTaskURL();

            this.synSendStop(finalUrl);
            return true;
        }

        private void synSendStop(string finalUrl)
        {
  
        }


        /*
         * 获取视频任务的报错信息
         * @param string url 视频源的URL
         */
        public void getVodTaskErrorInfo(string url, OnGetVodTaskErrorCode listener)
        {
            string finalUrl = generateStartVodTaskErrorInfoURL(url);
            Command cmd = new Command();
            cmd.commandUrl = finalUrl;
            cmd.commandType = Command.GET_VOD_ERROR_INFO;
            // The listener rides on the command so that the error response can reach it.
            cmd.errorDelegate = listener;
            getCommandService().sendCommand(cmd);

            return;
        }

  
        public void postStatInfo(string src_url, string gcid, long launch_time, long begin_play_time, int interrupt_times, int total_interrupt_duration, int total_play_duration, int drag_times, int cache_duration_after_drag) 
        {
            // Only src_url is escaped. If it is rejected, the null concatenates as empty, giving
            // "src_url=&gcid=...". gcid is appended raw, and the numbers are appended through
            // their default ToString.
            string encodeSrc_url = getEncodeUrl(src_url);
            string finalUrl = string.Empty;
            finalUrl += GetMediaServerURLPrefix();
            finalUrl += "/";
            finalUrl += Command.POST_STAT_INFO;
            finalUrl += "?";
            finalUrl += "src_url=";
            finalUrl += encodeSrc_url;
            finalUrl += "&gcid=";
            finalUrl += gcid;
            finalUrl += "&launch_time=";
            finalUrl += launch_time;
            finalUrl += "&begin_play_time=";
            finalUrl += begin_play_time;
            finalUrl += "&interrupt_times=";
            finalUrl += interrupt_times;
            finalUrl += "&total_interrupt_duration=";
            finalUrl += total_interrupt_duration;
            finalUrl += "&total_play_duration=";
            finalUrl += total_play_duration;
            finalUrl += "&drag_times=";
            finalUrl += drag_times;
            finalUrl += "&cache_duration_after_drag=";
            finalUrl += cache_duration_after_drag;

            Command cmd = new Command();
            cmd.commandUrl = finalUrl;
            cmd.commandType = Command.POST_STAT_INFO;
            getCommandService().sendCommand(cmd);
        }

    }

}
