// Stand-in for the card network's (VAN's) server, which can't be had here. One request per
// connection, read up to ETX CR, answered and closed. Messages are KS C 5601 bytes at fixed
// offsets. It approves card requests unless the card has expired or the total is 0, approves
// every cash receipt, and cancels only an approval it gave, of that kind and total, once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace VanServer
{
	/// <summary>
	/// Answers NA (card approval), NC (card cancel), bq (cash approval) and bs (cash cancel).
	/// </summary>
	public class Server
	{
		private const int CARD_REPLY_LENGTH = 189;
		private const int CASH_REPLY_LENGTH = 454;
		private static readonly Encoding KS_C_5601 = Encoding.GetEncoding("ks_c_5601-1987");
		// The card name by the first digit of the card number.
		private static readonly string[] CARD_NAMES = new string[]
		{
			"기타카드", "기타카드", "마스터카드", "아멕스/JCB", "비자카드",
			"마스터카드", "은련카드", "기타카드", "기타카드", "국내전용카드"
		};

		/// <summary>
		/// An approval this server gave.
		/// </summary>
		private class Approval
		{
			public long Total;
			public bool Cancelled;
		}

		private TcpListener _listener;
		private long _lastCardNo = 0;
		private long _lastCashNo = 0;
		private Dictionary<long, Approval> _cardApprovals = new Dictionary<long, Approval>();
		private Dictionary<long, Approval> _cashApprovals = new Dictionary<long, Approval>();

		#region constructor

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="port">the port on 127.0.0.1; 0 takes a free one</param>
		public Server(int port)
		{
			this._listener = new TcpListener(IPAddress.Loopback, port);
		}

		#endregion constructor

		#region properties

		/// <summary>
		/// The port it listens on, once started.
		/// </summary>
		public int Port
		{
			get{return ((IPEndPoint)this._listener.LocalEndpoint).Port;}
		}

		#endregion properties

		#region serving

		public void Start()
		{
			this._listener.Start();
		}

		public void Stop()
		{
			this._listener.Stop();
		}

		/// <summary>
		/// Answers one connection after another until Stop.
		/// </summary>
		public void Serve()
		{
			while(true)
			{
				TcpClient client;
				try
				{
					client = this._listener.AcceptTcpClient();
				}
				catch(Exception)
				{
					return;
				}
				try
				{
					NetworkStream stream = client.GetStream();
					stream.ReadTimeout = 10000;
					byte[] reply = this.Answer(ReadRequest(stream));
					stream.Write(reply, 0, reply.Length);
				}
				catch(IOException ex)
				{
					Console.WriteLine("request failed: {0}", ex.Message);
				}
				finally
				{
					client.Close();
				}
			}
		}

		private static byte[] ReadRequest(NetworkStream stream)
		{
			MemoryStream request = new MemoryStream();
			int b;
			while((b = stream.ReadByte()) >= 0)
			{
				request.WriteByte((byte)b);
				byte[] bytes = request.GetBuffer();
				if(b == 0x0D && request.Length >= 2 && bytes[request.Length - 2] == 0x03)
				{
					break;
				}
			}
			// Short requests are padded with spaces so that every field can be read.
			byte[] read = request.ToArray();
			if(read.Length >= 300)
			{
				return read;
			}
			byte[] padded = Encoding.ASCII.GetBytes(new string(' ', 300));
			read.CopyTo(padded, 0);
			return padded;
		}

		#endregion serving

		#region rules

		private byte[] Answer(byte[] request)
		{
			string kind = Field(request, 5, 2);
			byte[] reply;
			switch(kind)
			{
				case "NA":
					reply = this.ApproveCard(request);
					break;
				case "NC":
					reply = this.CancelCard(request);
					break;
				case "bq":
					reply = this.ApproveCash(request);
					break;
				case "bs":
					reply = this.CancelCash(request);
					break;
				default:
					reply = CardRejection(request, "알 수 없는 전문", "7999", "");
					break;
			}
			Console.WriteLine("{0} {1} -> {2}", kind, Field(request, 25, 6), (char)reply[31]);
			return reply;
		}

		private byte[] ApproveCard(byte[] request)
		{
			string card = Field(request, 32, 37).Trim();
			string cardName = CardName(card);
			int equals = card.IndexOf('=');
			int expiry;
			if(equals < 0 || card.Length < equals + 5 || !int.TryParse(card.Substring(equals + 1, 4), out expiry)
				|| expiry < int.Parse(DateTime.Now.ToString("yyMM")))
			{
				return CardRejection(request, "유효기간이 지난 카드입니다", "7001", cardName);
			}
			long total = Amount(request, 72);
			if(total <= 0)
			{
				return CardRejection(request, "승인금액 오류", "7002", cardName);
			}
			return CardApproval(request, cardName, this.Approve(this._cardApprovals, ref this._lastCardNo, total));
		}

		private byte[] CancelCard(byte[] request)
		{
			string cardName = CardName(Field(request, 32, 37).Trim());
			string code;
			string reason = this.Cancel(this._cardApprovals, Field(request, 108, 8), Amount(request, 72), out code);
			if(reason != null)
			{
				return CardRejection(request, reason, code, cardName);
			}
			return CardApproval(request, cardName, ++this._lastCardNo);
		}

		private byte[] ApproveCash(byte[] request)
		{
			long total = Amount(request, 98);
			return CashApproval(request, this.Approve(this._cashApprovals, ref this._lastCashNo, total), total, "발급");
		}

		private byte[] CancelCash(byte[] request)
		{
			long total = Amount(request, 98);
			string code;
			string reason = this.Cancel(this._cashApprovals, Field(request, 108, 9), total, out code);
			if(reason != null)
			{
				byte[] reply = NewReply(request, CASH_REPLY_LENGTH, 'X');
				Put(reply, 58, 16, Put(reply, 42, 16, reason));
				Put(reply, 75, 8, code);
				return reply;
			}
			return CashApproval(request, ++this._lastCashNo, total, "취소");
		}

		/// <summary>
		/// Gives the next approval number and records it with its total, to be cancelled once.
		/// </summary>
		private long Approve(Dictionary<long, Approval> approvals, ref long lastNo, long total)
		{
			lastNo++;
			Approval approval = new Approval();
			approval.Total = total;
			approvals[lastNo] = approval;
			return lastNo;
		}

		/// <summary>
		/// Marks the original approval cancelled when it can be.
		/// </summary>
		/// <returns>null when cancelled, else the reason it can't be, with its code</returns>
		private string Cancel(Dictionary<long, Approval> approvals, string originalNo, long total, out string code)
		{
			long number;
			Approval approval;
			if(!long.TryParse(originalNo, out number) || !approvals.TryGetValue(number, out approval))
			{
				code = "7101";
				return "원거래 내역이 없습니다";
			}
			if(approval.Total != total)
			{
				code = "7102";
				return "원거래 금액 상이";
			}
			if(approval.Cancelled)
			{
				code = "7103";
				return "이미 취소된 거래";
			}
			approval.Cancelled = true;
			code = "";
			return null;
		}

		#endregion rules

		#region replies

		private static byte[] CardApproval(byte[] request, string cardName, long approvalNo)
		{
			byte[] reply = NewReply(request, CARD_REPLY_LENGTH, 'O');
			Put(reply, 42, 16, cardName);
			Put(reply, 74, 8, string.Format("{0:00000000}", approvalNo));
			return reply;
		}

		private static byte[] CardRejection(byte[] request, string reason, string code, string cardName)
		{
			byte[] reply = NewReply(request, CARD_REPLY_LENGTH, 'X');
			Put(reply, 58, 16, Put(reply, 42, 16, reason));
			Put(reply, 74, 8, code);
			Put(reply, 82, 16, cardName);
			return reply;
		}

		private static byte[] CashApproval(byte[] request, long approvalNo, long total, string what)
		{
			byte[] reply = NewReply(request, CASH_REPLY_LENGTH, 'O');
			Put(reply, 75, 9, string.Format("{0:000000000}", approvalNo));
			Put(reply, 84, 20, string.Format("{0} {1:N0}원", (Field(request, 107, 1) == "1") ? "지출증빙" : "소득공제", total));
			Put(reply, 104, 20, string.Format("{0:yyyy-MM-dd} {1}", DateTime.Now, what));
			return reply;
		}

		/// <summary>
		/// A reply of spaces with the request's header, its own length, the result at 31 and
		/// ETX CR at the end.
		/// </summary>
		private static byte[] NewReply(byte[] request, int length, char result)
		{
			byte[] reply = Encoding.ASCII.GetBytes(new string(' ', length));
			Array.Copy(request, 4, reply, 4, 27);
			Put(reply, 0, 4, string.Format("{0:0000}", length - 4));
			reply[31] = (byte)result;
			reply[length - 2] = 0x03;
			reply[length - 1] = 0x0D;
			return reply;
		}

		/// <summary>
		/// Writes as much of text as fits into the field without splitting a character.
		/// </summary>
		/// <returns>the rest of text that did not fit</returns>
		private static string Put(byte[] reply, int offset, int length, string text)
		{
			int used = 0;
			int i = 0;
			for(; i < text.Length; i++)
			{
				byte[] bytes = KS_C_5601.GetBytes(text.Substring(i, 1));
				if(used + bytes.Length > length)
				{
					break;
				}
				bytes.CopyTo(reply, offset + used);
				used += bytes.Length;
			}
			return text.Substring(i);
		}

		private static string Field(byte[] request, int offset, int length)
		{
			return KS_C_5601.GetString(request, offset, length);
		}

		private static long Amount(byte[] request, int offset)
		{
			long amount;
			return long.TryParse(Field(request, offset, 9), out amount) ? amount : 0;
		}

		private static string CardName(string card)
		{
			return (card.Length > 0 && char.IsDigit(card[0])) ? CARD_NAMES[card[0] - '0'] : CARD_NAMES[0];
		}

		#endregion replies
	}
}
