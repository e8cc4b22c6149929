// Stand-in for the VAN's COM client (KSNETADSLLib), which can't be had here: it sends one
// request message to the VAN server over TCP and keeps the reply, as the dialog calls it.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace KSNETADSLLib
{
	/// <summary>
	/// Sends a request message to the VAN server and keeps its reply.
	/// </summary>
	public class KSNETCOMADSLClass
	{
		private static readonly Encoding KS_C_5601 = Encoding.GetEncoding("ks_c_5601-1987");
		private string _reply = null;

		/// <summary>
		/// Sends the first length characters of message as KS C 5601 bytes to ip:port and reads
		/// the reply, up to ETX CR or until the server closes.
		/// </summary>
		/// <param name="ip">the server's address</param>
		/// <param name="port">the server's port</param>
		/// <param name="kind">not used</param>
		/// <param name="message">the request message</param>
		/// <param name="length">how many characters of message to send</param>
		/// <param name="timeoutSeconds">how long to wait for the reply</param>
		/// <returns>the reply's byte count, -1 when it cannot connect, -2 when no reply comes in time</returns>
		public int RequestApproval(string ip, int port, int kind, string message, int length, int timeoutSeconds)
		{
			TcpClient client = new TcpClient();
			try
			{
				try
				{
					client.Connect(ip, port);
				}
				catch(SocketException)
				{
					return -1;
				}
				NetworkStream stream = client.GetStream();
				stream.ReadTimeout = timeoutSeconds * 1000;
				byte[] request = KS_C_5601.GetBytes(message.Substring(0, length));
				stream.Write(request, 0, request.Length);

				MemoryStream reply = new MemoryStream();
				byte[] buffer = new byte[1024];
				while(!EndsWithEtxCr(reply))
				{
					int read;
					try
					{
						read = stream.Read(buffer, 0, buffer.Length);
					}
					catch(IOException)
					{
						return -2;
					}
					if(read == 0)
					{
						break;
					}
					reply.Write(buffer, 0, read);
				}
				this._reply = KS_C_5601.GetString(reply.ToArray());
				return (int)reply.Length;
			}
			finally
			{
				client.Close();
			}
		}

		/// <summary>
		/// The last reply as a string, or null before any.
		/// </summary>
		/// <returns></returns>
		public object GetRpyMsg()
		{
			return this._reply;
		}

		private static bool EndsWithEtxCr(MemoryStream reply)
		{
			byte[] bytes = reply.GetBuffer();
			long n = reply.Length;
			return n >= 2 && bytes[n - 2] == 0x03 && bytes[n - 1] == 0x0D;
		}
	}
}
