/*
 * Sends full requests to a VAN server that each test starts on its own free port. xUnit creates a
 * new instance for each test, so the _van initializer gives every test a fresh server, and Dispose
 * stops it. The helpers fill the request, type the cashier's input and submit it, and the tests
 * then check ResponseMsg, Result, the return text and the boxes. The tests expect approval numbers
 * to start at 1 on each server, so a cancellation test first approves and then cancels number 1.
 * The last two tests use no server, or one that hangs up.
 */
using System;
using System.Windows.Forms;
using Torbebex.Sol.Pay;
using Xunit;

namespace Torbebex.Sol.Pay.Tests
{
	/// <summary>
	/// The jobs answered by the stand-in VAN server, which each test starts on a free port.
	/// </summary>
	public class VanTests : IDisposable
	{
		/// <summary>
		/// The expiry is two years ahead in yyMM form, so the card is valid on whatever day the
		/// tests run. The rejection test uses "2001" instead to get an expired card.
		/// </summary>
		private static readonly string Expiry = DateTime.Now.AddYears(2).ToString("yyMM");
		/// <summary>
		/// Today is sent as PayDate and comes back as the prefix of ApprovalDate in the
		/// cancellation tests.
		/// </summary>
		private static readonly string Today = DateTime.Today.ToShortDateString();
		private Van _van = new Van();

		public void Dispose()
		{
			this._van.Dispose();
		}

		/// <summary>
		/// A card approval of 10,000 + 1,000 VAT, keyed, signed on the pad.
		/// </summary>
		private Dialog ApproveCard(string expiry, bool both)
		{
			Dialog dialog = new Dialog(RequestType.CARD_APPROVAL, "COM3", this._van.Port);
			dialog.Msg.CardPrice = 10000;
			dialog.Msg.CardVATPrice = 1000;
			// Setting the receipt text up front lets the tests see whether the card summary was
			// appended (IsRequestBoth true) or the text was left alone (false).
			dialog.Msg.ReceiptMsgContent = "POS receipt\r\n";
			dialog.Form.IsRequestBoth = both;
			dialog.Show(delegate
			{
				dialog.Type("txtCardNo", "4123456789012345");
				dialog.Type("txtDate", expiry);
				dialog.Click("btnOK");
			});
			return dialog;
		}

		/// <summary>
		/// A card cancellation of 10,000 + 1,000 VAT, asked for with F3.
		/// </summary>
		private Dialog CancelCard(string originalNo)
		{
			Dialog dialog = new Dialog(RequestType.CARD_CANCEL, "COM3", this._van.Port);
			// The cancellation sends negative amounts, the same size as the approval's 10,000 +
			// 1,000.
			dialog.Msg.CardPrice = -10000;
			dialog.Msg.CardVATPrice = -1000;
			dialog.Msg.Reserved2 = originalNo;
			// Reserved3 gives the instalment months, 0 here, which fills the instalment box on
			// opening.
			dialog.Msg.Reserved3 = "0";
			dialog.Msg.PayDate = Today;
			dialog.Show(delegate
			{
				dialog.Type("txtCardNo", "4123456789012345");
				dialog.Type("txtDate", Expiry);
				// F3 submits the cancellation in place of the OK button.
				dialog.Press(Keys.F3);
			});
			return dialog;
		}

		/// <summary>
		/// A cash receipt of 10,000 + 1,000 VAT for 010-1234-5678, approved or cancelled.
		/// </summary>
		private Dialog CashReceipt(RequestType type, bool company, string originalNo)
		{
			Dialog dialog = new Dialog(type, "COM3", this._van.Port);
			dialog.Msg.CashPrice = 10000;
			dialog.Msg.CashVATPrice = 1000;
			dialog.Msg.Reserved2 = originalNo;
			dialog.Msg.PayDate = Today;
			dialog.Show(delegate
			{
				dialog.Type("txtUserNo", "010-1234-5678");
				((RadioButton)dialog.Find("radCompany")).Checked = company;
				dialog.Click("btnOK");
			});
			return dialog;
		}

		[Fact]
		public void CardApprovalIsApproved()
		{
			// The one device line is the pad signature. Without it the approval stops at the
			// signature warning.
			Dialog.Run("signature\n", delegate
			{
				Dialog dialog = this.ApproveCard(Expiry, false);
				PayResponseMsg res = dialog.Form.ResponseMsg;
				Assert.Equal(DialogResult.OK, dialog.Result);
				Assert.True(res.IsSuccess);
				Assert.Equal("00000001", res.ApprovalNo);
				// The card number comes back with every digit after the first eight masked.
				Assert.Equal("41234567********", res.CardNo);
				Assert.Equal("비자카드", res.CardName.Trim());
				// The approval price is amount plus VAT: 10000 + 1000 = 11000.
				Assert.Equal(11000m, res.ApprovalPrice);
				Assert.Equal("신용카드 결제정보", res.MessageTitle.Trim());
				Assert.StartsWith("------ [카드 승인 성공!!] ------", dialog.Text("txtRetMsg"));
				Assert.Contains("승인번호 : 00000001", dialog.Text("txtRetMsg"));
				Assert.StartsWith("카드 승인 성공: ", Assert.Single(dialog.Boxes));
				// With IsRequestBoth false the receipt text comes back unchanged.
				Assert.Equal("POS receipt\r\n", dialog.Msg.ReceiptMsgContent);
			});
		}

		[Fact]
		public void CardApprovalOfAnExpiredCardIsRejected()
		{
			Dialog.Run("signature\n", delegate
			{
				Dialog dialog = this.ApproveCard("2001", false);
				PayResponseMsg res = dialog.Form.ResponseMsg;
				Assert.Equal(DialogResult.Cancel, dialog.Result);
				Assert.False(res.IsSuccess);
				Assert.Equal("유효기간이 지난 카드입니다", res.RejectionReason.Trim());
				Assert.Equal("7001", res.RejectionCode.Trim());
				Assert.StartsWith("------ [카드 승인 거절!!] ------", dialog.Text("txtRetMsg"));
				Assert.StartsWith("카드 승인 실패: ", Assert.Single(dialog.Boxes));
			});
		}

		[Fact]
		public void CombinedRequestAppendsTheCardSummaryToTheReceipt()
		{
			Dialog.Run("signature\n", delegate
			{
				Dialog dialog = this.ApproveCard(Expiry, true);
				Assert.True(dialog.Form.ResponseMsg.IsSuccess);
				// With IsRequestBoth true the receipt is the original text, then the response
				// title, then the card summary starting with the masked number.
				Assert.StartsWith("POS receipt\r\n" + dialog.Form.ResponseMsg.MessageTitle + "카드번호 : 41234567********", dialog.Msg.ReceiptMsgContent);
				Assert.Contains("승인번호 : 00000001", dialog.Msg.ReceiptMsgContent);
			});
		}

		[Fact]
		public void CardCancellationCancelsTheOriginalApproval()
		{
			// Two device lines, one signature each for the approval and the cancellation.
			Dialog.Run("signature\nsignature\n", delegate
			{
				Assert.True(this.ApproveCard(Expiry, false).Form.ResponseMsg.IsSuccess);
				Dialog dialog = this.CancelCard("00000001");
				PayResponseMsg res = dialog.Form.ResponseMsg;
				Assert.Equal(DialogResult.OK, dialog.Result);
				Assert.True(res.IsSuccess);
				Assert.Equal("00000002", res.ApprovalNo);
				// ApprovalDate is the PayDate followed by the original approval number in
				// parentheses.
				Assert.Equal(Today + "(00000001)", res.ApprovalDate);
				Assert.Equal("신용카드 취소정보", res.MessageTitle.Trim());
				Assert.StartsWith("------ [카드 승인취소 성공!!] ------", dialog.Text("txtRetMsg"));
				// The number and expiry were typed, so the cancellation went out as keyed.
				Assert.Equal("K", dialog.Msg.EntryMode);
			});
		}

		[Fact]
		public void CardCancellationOfAnUnknownApprovalIsRejected()
		{
			Dialog.Run("signature\n", delegate
			{
				// This test's server is fresh and has issued no approvals, so the original number
				// cannot be found.
				Dialog dialog = this.CancelCard("00000042");
				PayResponseMsg res = dialog.Form.ResponseMsg;
				Assert.Equal(DialogResult.Cancel, dialog.Result);
				Assert.False(res.IsSuccess);
				Assert.Equal("원거래 내역이 없습니다", res.RejectionReason.Trim());
				Assert.Equal("7101", res.RejectionCode.Trim());
				Assert.StartsWith("------ [카드 승인취소 거절!!] ------", dialog.Text("txtRetMsg"));
			});
		}

		[Theory]
		[InlineData(false, "현금영수증(소득공제)", "소득공제")]
		[InlineData(true, "현금영수증(지출증빙)", "지출증빙")]
		public void CashReceiptIsApprovedForItsPurpose(bool company, string title, string purpose)
		{
			Dialog.Run("", delegate
			{
				Dialog dialog = this.CashReceipt(RequestType.CASH_APPROVAL, company, "");
				PayResponseMsg res = dialog.Form.ResponseMsg;
				Assert.Equal(DialogResult.OK, dialog.Result);
				Assert.True(res.IsSuccess);
				// Cash approval numbers have nine digits, where card numbers have eight.
				Assert.Equal("000000001", res.ApprovalNo);
				// The identity number comes back with all but its first six characters masked.
				Assert.Equal("010-12*******", res.ApprovalInfo);
				Assert.Equal(11000m, res.ApprovalPrice);
				Assert.Equal(title, res.MessageTitle.Trim());
				Assert.Equal("* 국세청알림 : " + purpose + " 11,000원", res.Notice1.Trim());
				// Notice2 begins with today's date in yyyy-MM-dd form.
				Assert.StartsWith(DateTime.Today.ToString("yyyy-MM-dd"), res.Notice2);
				Assert.StartsWith("------ [현금영수증 승인 성공!!] ------", dialog.Text("txtRetMsg"));
			});
		}

		[Fact]
		public void CashReceiptCancellationCancelsTheOriginalApproval()
		{
			Dialog.Run("", delegate
			{
				Assert.True(this.CashReceipt(RequestType.CASH_APPROVAL, false, "").Form.ResponseMsg.IsSuccess);
				Dialog dialog = this.CashReceipt(RequestType.CASH_CANCEL, false, "000000001");
				PayResponseMsg res = dialog.Form.ResponseMsg;
				Assert.Equal(DialogResult.OK, dialog.Result);
				Assert.True(res.IsSuccess);
				Assert.Equal("000000002", res.ApprovalNo);
				Assert.Equal(Today + "(000000001)", res.ApprovalDate);
				Assert.Equal("현금영수증(소득공제) 취소", res.MessageTitle.Trim());
				Assert.StartsWith("------ [현금영수증 승인취소 성공!!] ------", dialog.Text("txtRetMsg"));
			});
		}

		[Fact]
		public void CashReceiptCancellationOfAnUnknownApprovalIsRejectedWithTheWholeReason()
		{
			Dialog.Run("", delegate
			{
				Dialog dialog = this.CashReceipt(RequestType.CASH_CANCEL, false, "000000042");
				PayResponseMsg res = dialog.Form.ResponseMsg;
				Assert.Equal(DialogResult.Cancel, dialog.Result);
				Assert.False(res.IsSuccess);
				Assert.Equal("원거래 내역이 없습니다", res.RejectionReason.Trim());
				Assert.Equal("7101", res.RejectionCode.Trim());
				Assert.StartsWith("------ [현금영수증 승인취소 거절!!] ------", dialog.Text("txtRetMsg"));
				// The return text carries the rejection reason in full as well as the heading.
				Assert.Contains("거절사유 : 원거래 내역이 없습니다", dialog.Text("txtRetMsg"));
			});
		}

		[Fact]
		public void UnreachableServerFailsWithTheNegativeResult()
		{
			// The server is stopped first, and the dialog is pointed at a port nothing listens on.
			// The connection fails, and the box shows the failure with -1.
			this._van.Dispose();
			Dialog.Run("signature\n", delegate
			{
				Dialog dialog = new Dialog(RequestType.CARD_APPROVAL, "COM3", Van.FreePort());
				dialog.Msg.CardPrice = 1000;
				dialog.Show(delegate
				{
					dialog.Type("txtCardNo", "4123456789012345");
					dialog.Type("txtDate", Expiry);
					dialog.Click("btnOK");
				});
				Assert.StartsWith("카드 승인 실패: ------ [카드 승인 실패!! -1] ------", dialog.Boxes[0]);
				Assert.Equal(DialogResult.Cancel, dialog.Result);
				Assert.False(dialog.Form.ResponseMsg.IsSuccess);
			});
		}

		[Theory]
		[InlineData(RequestType.CASH_APPROVAL, "------ [현금영수증 승인 실패!! 0] ------")]
		[InlineData(RequestType.CASH_CANCEL, "------ [현금영수증 승인취소 실패!! 0] ------")]
		public void CashReceiptShowsTheFailureWhenTheServerHangsUpWithoutAReply(RequestType type, string failure)
		{
			Dialog.Run("", delegate
			{
				// HangingUpPort reads one request to its end and closes without replying. The
				// return text then shows the failure with 0.
				Dialog dialog = new Dialog(type, "COM3", Van.HangingUpPort());
				dialog.Msg.CashPrice = 1000;
				// The original number and PayDate are set for both rows so that the cancellation
				// row passes its input checks and reaches the server.
				dialog.Msg.Reserved2 = "000000001";
				dialog.Msg.PayDate = Today;
				dialog.Show(delegate
				{
					dialog.Type("txtUserNo", "010-1234-5678");
					dialog.Click("btnOK");
				});
				Assert.StartsWith(failure, dialog.Text("txtRetMsg"));
				Assert.Equal(DialogResult.Cancel, dialog.Result);
				Assert.False(dialog.Form.ResponseMsg.IsSuccess);
			});
		}
	}
}
