/*
 * Tests FrmRequestApproval in the cases where the VAN never answers. Each test builds a Dialog
 * aimed at ClosedPort, shows it, does the cashier's steps inside the Show callback, and then
 * checks fields, recorded message boxes and the result. Swipe and pad input come from the text
 * handed to Dialog.Run. StayedOpen tells whether the dialog closed by itself or Show had to close
 * it, which is how the opening and input-check cases show that nothing went out.
 */
using System;
using System.Windows.Forms;
using Torbebex.Sol.Pay;
using Xunit;

namespace Torbebex.Sol.Pay.Tests
{
	/// <summary>
	/// The jobs that need no answer from the VAN: opening, swipes, the pad, the terminal
	/// settings, the input checks and closing. No server listens on ClosedPort, so anything
	/// sent would end in a failure message.
	/// </summary>
	public class DialogTests
	{
		/// <summary>
		/// FreePort binds a loopback port and releases it at once, so a connection to it is
		/// refused. It is static, so every case in the class shares one port.
		/// </summary>
		private static readonly int ClosedPort = Van.FreePort();

		/// <summary>
		/// Each row gives the form title, the heading and the expected price and instalment text.
		/// The price shown is amount plus VAT: a card's 10000 + 1000 shows as "11,000" and cash
		/// 5000 + 500 as "5,500". Instalments show "0" for a card approval, Reserved3 for a card
		/// cancellation and nothing for cash.
		/// </summary>
		[Theory]
		[InlineData(RequestType.CARD_APPROVAL, "신용카드 승인", "    신용카드 승인 정보", "11,000", "0")]
		[InlineData(RequestType.CARD_CANCEL, "신용카드 승인 취소", "    신용카드 승인취소 정보", "11,000", "3")]
		[InlineData(RequestType.CASH_APPROVAL, "현금영수증 승인", "    현금영수증 승인 정보", "5,500", "")]
		[InlineData(RequestType.CASH_CANCEL, "현금영수증 승인 취소", "    현금영수증 승인취소 정보", "5,500", "")]
		public void OpeningShowsTheRequest(RequestType type, string title, string heading, string price, string months)
		{
			Dialog.Run("", delegate
			{
				Dialog dialog = new Dialog(type, "COM3", ClosedPort);
				dialog.Msg.CardPrice = 10000;
				dialog.Msg.CardVATPrice = 1000;
				dialog.Msg.CashPrice = 5000;
				dialog.Msg.CashVATPrice = 500;
				dialog.Msg.Reserved2 = "00001234";
				dialog.Msg.Reserved3 = "3";
				// PayDate is a short date string in the current culture, so the cancel-date picker
				// compared below reads it back in the same culture.
				dialog.Msg.PayDate = new DateTime(2026, 11, 2).ToShortDateString();
				// These two flags choose which panel and which control names apply to the row's
				// type.
				bool card = type == RequestType.CARD_APPROVAL || type == RequestType.CARD_CANCEL;
				bool cancel = type == RequestType.CARD_CANCEL || type == RequestType.CASH_CANCEL;
				dialog.Show(delegate
				{
					Assert.Equal(title, dialog.Form.Text);
					Assert.Equal(heading, dialog.Text("lblTitle"));
					Assert.Equal(card, dialog.Find("pnlCardRequest").Visible);
					Assert.Equal(!card, dialog.Find("pnlCashRequest").Visible);
					Assert.Equal(cancel, dialog.Find(card ? "pnlCardCancel" : "pnlCashCancel").Visible);
					Assert.Equal(price, dialog.Text(card ? "txtPrice" : "txtCashPrice"));
					Assert.Equal(months, dialog.Text("txtMonthly"));
					Assert.Equal("", dialog.Text("txtCardNo"));
					if(cancel)
					{
						Assert.Equal("00001234", dialog.Text(card ? "txtCancelNo" : "txtCashCancelNo"));
						Assert.Equal(new DateTime(2026, 11, 2), ((DateTimePicker)dialog.Find(card ? "dtpCancelDate" : "dtpCashCancelDate")).Value.Date);
					}
				});
				// Nothing in the cashier step closes the dialog, so Show had to close it and set
				// StayedOpen.
				Assert.True(dialog.StayedOpen);
			});
		}

		[Theory]
		[InlineData(RequestType.CARD_APPROVAL, "4123456789012345", "2812")]
		[InlineData(RequestType.CASH_CANCEL, "", "")]
		public void SwipeFillsTheCardOrTheIdentityNumber(RequestType type, string cardNo, string expiry)
		{
			// The part of TRACK before '=' is the card number, and the next four digits are the
			// yyMM expiry. A card approval splits it into "4123456789012345" and "2812". A cash
			// cancellation puts the whole track into the identity box instead.
			const string TRACK = "4123456789012345=28121011234";
			Dialog.Run("swipe " + TRACK + "\n", delegate
			{
				Dialog dialog = new Dialog(type, "COM3", ClosedPort);
				// PayCatSettings has to return true before the dialog is shown.
				Assert.True(dialog.Ksnet.PayCatSettings());
				dialog.Show(delegate
				{
					// Pumps the dialog's messages until the swipe has reached Msg.CardNo, for at
					// most five seconds.
					Dialog.WaitFor(delegate { return dialog.Msg.CardNo != ""; });
					Assert.Equal(cardNo, dialog.Text("txtCardNo"));
					Assert.Equal(expiry, dialog.Text("txtDate"));
					Assert.Equal((cardNo == "") ? TRACK : "", dialog.Text("txtUserNo"));
				});
				// Whatever the type, Msg keeps the whole track and the swipe entry mode.
				Assert.Equal(TRACK, dialog.Msg.CardNo);
				Assert.Equal("S", dialog.Msg.EntryMode);
			});
		}

		[Theory]
		[InlineData(RequestType.CASH_APPROVAL, "01012345678")]
		[InlineData(RequestType.CARD_APPROVAL, "")]
		public void F2TakesTheIdentityNumberFromThePadForCashOnly(RequestType type, string identityNo)
		{
			// One pad line is given. F2 reads it only for a cash request. For a card request the
			// line stays unread, and the ShowSignPadDialog call below gets it back.
			Dialog.Run("01012345678\n", delegate
			{
				Dialog dialog = new Dialog(type, "COM3", ClosedPort);
				Assert.True(dialog.Ksnet.PayCatSettings());
				dialog.Show(delegate
				{
					dialog.Press(Keys.F2);
					Assert.Equal(identityNo, dialog.Text("txtUserNo"));
					// What F2 did not take is still on the pad.
					Assert.Equal((identityNo == "") ? "01012345678" : "", dialog.Ksnet.ShowSignPadDialog(InputType.INPUTTEXT, new string[] { "", "", "", "" }));
				});
			});
		}

		/// <summary>
		/// PayCatSettings accepts "COM3" and rejects "COM" and "COM0". When it fails, pressing OK
		/// shows no box, writes no return message and leaves the dialog open.
		/// </summary>
		[Theory]
		[InlineData("COM3", true)]
		[InlineData("COM", false)]
		[InlineData("COM0", false)]
		public void TerminalSettingsCheckThePort(string comPort, bool ready)
		{
			Dialog.Run("", delegate
			{
				Dialog dialog = new Dialog(RequestType.CARD_APPROVAL, comPort, ClosedPort);
				Assert.Equal(ready, dialog.Ksnet.PayCatSettings());
				if(!ready)
				{
					dialog.Msg.CardPrice = 1000;
					dialog.Show(delegate
					{
						dialog.Type("txtCardNo", "4123456789012345");
						dialog.Type("txtDate", "2812");
						dialog.Click("btnOK");
					});
					Assert.Empty(dialog.Boxes);
					Assert.Equal("", dialog.Text("txtRetMsg"));
					Assert.True(dialog.StayedOpen);
				}
			});
		}

		/// <summary>
		/// Each row breaks one input and expects its warning. The signature row has every field
		/// valid, but Run gives the pad no input, so no signature comes back. The cancellation rows
		/// give a 7-digit original number.
		/// </summary>
		[Theory]
		[InlineData(RequestType.CARD_APPROVAL, "41234567", "2812", "1,000", "0", "", "카드번호를 정확히 입력해 주세요.")]
		[InlineData(RequestType.CARD_APPROVAL, "4123456789012345", "28", "1,000", "0", "", "유효기간을 정확히 입력해 주세요.")]
		[InlineData(RequestType.CARD_APPROVAL, "4123456789012345", "2812", "0", "0", "", "결제금액을 입력해 주세요.")]
		[InlineData(RequestType.CARD_APPROVAL, "4123456789012345", "2812", "1,000", "", "", "할부개월을 입력해 주세요.")]
		[InlineData(RequestType.CARD_APPROVAL, "4123456789012345", "2812", "1,000", "0", "", "싸인패드에 서명이 되지않았습니다.")]
		[InlineData(RequestType.CARD_CANCEL, "4123456789012345", "2812", "1,000", "0", "1234567", "승인번호를 정확히 입력해 주세요.")]
		[InlineData(RequestType.CASH_APPROVAL, "010123456", "", "1,000", "", "", "신분확인번호를 정확히 입력해 주세요.")]
		[InlineData(RequestType.CASH_CANCEL, "01012345678", "", "1,000", "", "1234567", "승인번호를 정확히 입력해 주세요.")]
		public void InputChecksWarnAndSendNothing(RequestType type, string number, string expiry, string price, string months, string originalNo, string warning)
		{
			Dialog.Run("", delegate
			{
				bool card = type == RequestType.CARD_APPROVAL || type == RequestType.CARD_CANCEL;
				Dialog dialog = new Dialog(type, "COM3", ClosedPort);
				dialog.Show(delegate
				{
					dialog.Type(card ? "txtCardNo" : "txtUserNo", number);
					dialog.Type("txtDate", expiry);
					dialog.Type(card ? "txtPrice" : "txtCashPrice", price);
					dialog.Type("txtMonthly", months);
					dialog.Type(card ? "txtCancelNo" : "txtCashCancelNo", originalNo);
					dialog.Click("btnOK");
				});
				Assert.True(dialog.StayedOpen);
				// Exactly one box is expected, the warning, and StayedOpen shows that OK did not
				// close the dialog.
				Assert.Single(dialog.Boxes);
				Assert.Contains(warning, dialog.Boxes[0]);
			});
		}

		/// <summary>
		/// Closing goes through either the button or Alt+C sent to the form's KeyDown. Both ways
		/// must give Cancel and an unsuccessful response.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void CloseCancelsByButtonOrAltC(bool altC)
		{
			Dialog.Run("", delegate
			{
				Dialog dialog = new Dialog(RequestType.CARD_APPROVAL, "COM3", ClosedPort);
				dialog.Show(delegate
				{
					if(altC)
					{
						dialog.Press(Keys.Alt | Keys.C);
					}
					else
					{
						dialog.Click("btnClose");
					}
				});
				Assert.False(dialog.StayedOpen);
				Assert.Equal(DialogResult.Cancel, dialog.Result);
				Assert.False(dialog.Form.ResponseMsg.IsSuccess);
			});
		}
	}
}
