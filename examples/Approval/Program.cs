/*
 * Builds one card or cash approval or cancellation from the command line and the app settings,
 * runs it through a modal FrmRequestApproval, then prints the dialog result and the response. The
 * dialog is created first because KSNET takes it. The request, type and server are set on the
 * dialog before ShowDialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Torbebex.Sol.Pay;

namespace Approval
{
	/// <summary>
	/// The POS program's part: opens FrmRequestApproval for one request and prints the result.
	/// Approval.exe card|cash approve|cancel PRICE VAT [ORIGINAL_APPROVAL_NO ORIGINAL_DATE(yyyy-MM-dd) [INSTALLMENTS]] [both]
	/// </summary>
	public class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			List<string> words = new List<string>(args);
			// "both" may stand anywhere; removing it first leaves the other words at fixed
			// positions.
			bool both = words.Remove("both");
			bool card = words.Count > 0 && words[0] == "card";
			bool cancel = words.Count > 1 && words[1] == "cancel";
			// Any first word but "card" means cash, and any second word but "cancel" means
			// approval; a cancellation also needs the original number and date, so six words.
			if(words.Count < (cancel ? 6 : 4))
			{
				Console.WriteLine("usage: Approval.exe card|cash approve|cancel PRICE VAT [ORIGINAL_APPROVAL_NO ORIGINAL_DATE(yyyy-MM-dd) [INSTALLMENTS]] [both]");
				return 2;
			}
			NameValueCollection settings = ConfigurationManager.AppSettings;

			FrmRequestApproval form = new FrmRequestApproval();
			SerialInfo serial = new SerialInfo();
			serial.com_port = settings["ComPort"];
			serial.baud_rate = int.Parse(settings["BaudRate"]);
			KSNET ksnet = new KSNET(form, serial);

			PayRequestMsg msg = new PayRequestMsg();
			msg.CATID = settings["CatId"];
			msg.BusinessNo = settings["BusinessNo"];
			// HHmmss always gives the six characters MsgNo takes, e.g. 14:05:09 gives "140509".
			msg.MsgNo = DateTime.Now.ToString("HHmmss");
			if(card)
			{
				msg.CardPrice = decimal.Parse(words[2]);
				msg.CardVATPrice = decimal.Parse(words[3]);
			}
			else
			{
				msg.CashPrice = decimal.Parse(words[2]);
				msg.CashVATPrice = decimal.Parse(words[3]);
			}
			if(cancel)
			{
				msg.Reserved2 = words[4];
				// The yyyy-MM-dd argument is rewritten as the current culture's short date.
				msg.PayDate = DateTime.ParseExact(words[5], "yyyy-MM-dd", CultureInfo.InvariantCulture).ToShortDateString();
				// Installment months default to "0" when left out.
				msg.Reserved3 = (words.Count > 6) ? words[6] : "0";
			}

			form._ksnet = ksnet;
			form.RequestMsg = msg;
			if(card)
			{
				form.Type = cancel ? RequestType.CARD_CANCEL : RequestType.CARD_APPROVAL;
			}
			else
			{
				form.Type = cancel ? RequestType.CASH_CANCEL : RequestType.CASH_APPROVAL;
			}
			form.IsRequestBoth = both;
			form.SetServerInfo(settings["VanServerIp"], int.Parse(settings["VanServerPort"]));
			// Opens the reader's port, so that it takes swipes while the dialog is open.
			ksnet.PayCatSettings();

			DialogResult result = form.ShowDialog();

			Console.WriteLine("DialogResult: {0}", result);
			foreach(PropertyInfo property in typeof(PayResponseMsg).GetProperties())
			{
				Console.WriteLine("{0}: {1}", property.Name, property.GetValue(form.ResponseMsg, null));
			}
			if(msg.ReceiptMsgContent != "")
			{
				Console.WriteLine("ReceiptMsgContent:");
				Console.WriteLine(msg.ReceiptMsgContent);
			}
			// Returns 0 whatever the dialog result; the result is only printed.
			return 0;
		}
	}
}
