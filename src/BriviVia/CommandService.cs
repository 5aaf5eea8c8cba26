/*
 * A background thread takes Commands from a queue, sends each as an HTTP/1.1 GET over one
 * keep-alive StreamSocket, reads the headers and Content-Length body, decodes the body by its
 * charset and dispatches it by command type. The constructor opens the socket, setupCommandContext
 * starts the thread, sendCommand enqueues from any thread, and unsetupCommandContext closes the
 * socket and waits for the thread. Task info replies become VodTaskInfo, and their callback runs
 * on the Unity main thread through Loom. Other replies that contain "ret" become CommandResponse,
 * and errorDelegate gets vod_resp_code when ret is 0.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;

namespace BriviVia{
	public class CommandService {

		StreamSocket mSocket;


		string mHost;
		int mPort;

		Thread mServiceThread;
		bool mIsStop;
		Queue<Command> mCommandQueue;

		public CommandService (string host,int port)  {
			mHost=host;
			mPort=port;
			mSocket=new StreamSocket();
			mSocket.setupSocket(host,port);
			mCommandQueue=new Queue<Command>();
			mIsStop=false;
		}
				
		public void setupCommandContext()
		{
			mServiceThread = new Thread(
				new ThreadStart(delegate() {
				while(mIsStop==false){
					Command command=null;
					// An empty queue is polled once a second, so a new command can wait up to a
					// second before it is sent.
					if (mCommandQueue.Count == 0) {
						BoxLog.debug("command mCommandQueue.Count == 0");
						Thread.Sleep(1000);
						continue;
					}
					lock (mCommandQueue) {
						command = mCommandQueue.Dequeue();
					}
					BoxLog.debug("command = " + command.commandUrl);
					string request= buildHttpRequest(command.commandUrl);
					BoxLog.debug("command request = " + request);
					mSocket.writeSocket(request);
					BoxLog.debug("command after");
					// Only one request is in flight at a time, so each reply is read right after
					// its own request.
					string responseString=readResponse();
					BoxLog.debug("command responseString " + responseString);
					if (command.commandType == Command.GET_VOD_TASK_INFO) {
						if (responseString != null) {
							VodTaskInfo vodTaskInfo = LitJson.JsonMapper.ToObject<VodTaskInfo>(responseString);

							// The lambda captures command and vodTaskInfo, so the callback sees
							// this reply even after the loop moves on.
							Loom.QueueOnMainThread(() => {
								if (command.getVodTask != null) {
									command.getVodTask(vodTaskInfo);
								}

							});
							// After a task info reply the thread pauses a second before taking the
							// next command.
							Thread.Sleep(1000);

						}

					} else {
						// The play URL reply has already been read off the socket above, so
						// skipping it here keeps later replies aligned.
						if (command.commandType != null && Command.PLAY_URL_CMD.Equals(command.commandType)) {
							continue;
						}
						if (responseString == null || !responseString.Contains("ret")) {
							continue;
						}
						CommandResponse commandResponse = LitJson.JsonMapper.ToObject<CommandResponse>(responseString);
						if (commandResponse.ret == 0 && command.errorDelegate != null) {
							command.errorDelegate(commandResponse.resp.vod_resp_code);
						}
					}
				}
					
			}));
			mServiceThread.Start();

		}

		/// <summary>
		/// The socket is closed before Join, and Join returns only once the loop sees mIsStop.
		/// </summary>
		public void unsetupCommandContext(){
			if (mSocket != null) {
				mSocket.unsetupSocket();
			}
			mIsStop=true;
			if (mServiceThread != null) {
				mServiceThread.Join();
			}
		}

		public void sendCommand(Command command)
		{
			lock (mCommandQueue) {
				mCommandQueue.Enqueue(command);
			}
		}

	

		/// <summary>
		/// For "/a?b=1" this gives "GET /a?b=1 HTTP/1.1\r\nConnection: Keep-Alive\r\n\r\n"; the
		/// blank line ends the request.
		/// </summary>
		private string buildHttpRequest(string commandUrl){
			BoxLog.debug("command buildHttpRequest = " + commandUrl);
			string request="GET ";
			request+=commandUrl;
			request+=" HTTP/1.1\r\n";
			request+="Connection: Keep-Alive\r\n";
			request+="\r\n";
			return request;

		}	

		private  Dictionary<string, string> readHeaders()
		{			
			BoxLog.debug("command readHeaders ");
			if(mSocket==null){
				return null;
			}
			Dictionary<string,string> headers=new Dictionary<string,string>();
			string line=null;
			// The header block ends at the empty line; lines without ": ", such as the status
			// line, are skipped, and a repeated header name makes Add throw.
			while((line=mSocket.readSocketLine())!=string.Empty){
				BoxLog.debug( "command line = " + line );
				string[] header=Regex.Split(line,": ");
				if(header.Length>=2){
					headers.Add(header[0],header[1]);
				}
			}
			return headers;
			
		}

		private  string readResponse()
		{
			BoxLog.debug("command readResponse ");
			byte[] data=null;
			if(mSocket==null){
				return null;
			}
			Dictionary<string,string> headers=readHeaders();
			foreach (var item in headers) {
				BoxLog.debug("headers = " + item.Key + item.Value);
			}
			BoxLog.debug("headers = " + headers.ToString() +"      "+ headers.Count );
			if(headers==null){
				return null;
			}
			string contentLength=null;

			// Without Content-Length the body length is unknown, so the reply is treated as null.
			if( ! headers.TryGetValue("Content-Length",out contentLength)){
				return null;
			}
			int iForContentLen;
			if(!int.TryParse(contentLength,out iForContentLen) || iForContentLen<0){
				return null;
			}
			// A length of 0 yields an empty string rather than null.
			if(iForContentLen>0){
				data= mSocket.readSocket(iForContentLen);
			}else{
				data=new byte[0];
			}
			if(data==null){
				return null;
			}
			string contentType=null;
			string encoding=null;
			if(!headers.TryGetValue("Content-Type",out contentType)){
				encoding="ISO-8859-1";
			}else if(Regex.IsMatch(contentType, ".+;charset=.+")){
				encoding=Regex.Split(Regex.Split(contentType,";")[1],"=")[1];
			}else{
				encoding="ISO-8859-1";
			}
			Encoding rightEncoding= Encoding.GetEncoding(encoding);
			return rightEncoding.GetString(data,0,data.Length);
		}


	}
}
