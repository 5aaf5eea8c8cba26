/*
 * Gives blocking, byte-level line and body I/O over one TCP connection. setupSocket must run
 * first, because it connects and creates the stream, writer and reader. Writes go through the
 * StreamWriter and are flushed at once. Reads take bytes straight from the NetworkStream, so the
 * StreamReader's buffer is never used.
 */
using System.Net.Sockets;
using System.Text;
using System.IO;

namespace BriviVia
{
	public class StreamSocket
	{
		/// <summary>
		/// Carriage return, which ends a line in readSocketLine.
		/// </summary>
		private const byte CR = 13;

		private TcpClient mTcpClient;
		private NetworkStream mTheStream;
		private StreamWriter mTheWriter;
		private StreamReader mTheReader;

		private string mHost;
		private int mPort;

		public StreamSocket ()
		{
		}

		public void setupSocket(string host, int port)
		{
			this.mHost = host;
			this.mPort = port;

			// Connects synchronously, so setupSocket blocks until it connects or throws.
			this.mTcpClient = new TcpClient(mHost, mPort);
			this.mTheStream = mTcpClient.GetStream();
			this.mTheWriter = new StreamWriter(mTheStream);
			this.mTheReader = new StreamReader(mTheStream);
		}

		/// <summary>
		/// Each member is closed and nulled only if present, so calling this twice, or before
		/// setup, is harmless.
		/// </summary>
		public void unsetupSocket()
		{
			if (mTheReader != null)
			{
				mTheReader.Close();
				mTheReader = null;
			}
			if (mTheWriter != null)
			{
				mTheWriter.Close();
				mTheWriter =null;
			}
			if (mTheStream != null)
			{
				mTheStream.Close();
				mTheStream = null;
			}
			if (mTcpClient != null)
			{
				mTcpClient.Close();
				mTcpClient = null;
			}
		}

		public void writeSocketLine(string theLine)
		{
			// WriteLine appends the platform's newline, not necessarily CR LF.
			mTheWriter.WriteLine(theLine);   /* 发送http请求 */
			mTheWriter.Flush();
		}

		public void writeSocket(string content)
		{
			mTheWriter.Write(content);
			mTheWriter.Flush();
		}

		public string readSocketLine()
		{
			int c;
			MemoryStream mms = new MemoryStream();
			do
			{
				// Reads one byte at a time, so nothing past the line end is consumed.
				c = this.mTheStream.ReadByte();
				if (c != CR && c != -1)
				{
					mms.WriteByte((byte)c);
				}
				else if (c == CR)
				{
					// The byte after CR is discarded without being checked.
					this.mTheStream.ReadByte(); // Skip the LF
				}
			}
			while (c != CR && c != -1); // Read the response header

			// Decoded as ASCII, so bytes above 127 become '?'; at end of stream the text read so
			// far is returned, possibly empty.
			return Encoding.ASCII.GetString(mms.ToArray());
		}

		public byte[] readSocket(int contentLength)
		{
			int c;
			MemoryStream mms = new MemoryStream();
			int count = 0;
			// Example: a contentLength of 10 with the stream ending after 3 bytes returns those 3;
			// a contentLength of 0 returns an empty array.
			while (count++ < contentLength)
			{
				c = this.mTheStream.ReadByte();	/* read conent body */
				if(c == -1) //end of stream
				{
					return mms.ToArray();
				}
				mms.WriteByte((byte)c);
			}

			return mms.ToArray();
		}
	}
}
