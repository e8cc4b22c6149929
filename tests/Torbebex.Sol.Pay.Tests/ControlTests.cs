/*
 * Checks the key filtering and Currency formatting of TextBoxEx, and how ControlKeyHandler moves
 * focus on Enter and clears its group. Each body runs on the shared UI thread through Dialog.Run,
 * with empty device input.
 */
using System.Windows.Forms;
using Torbebex.Sol.Common.WinForms;
using Xunit;

namespace Torbebex.Sol.Pay.Tests
{
	/// <summary>
	/// The rules of the maker's controls that the dialog's input rests on.
	/// </summary>
	public class ControlTests
	{
		/// <summary>
		/// A TextBoxEx that a test can type into.
		/// </summary>
		private class KeyBox : TextBoxEx
		{
			/// <summary>
			/// Raises KeyPress directly, so the box's own handler runs without any window or focus.
			/// A key counts as taken when that handler leaves Handled false.
			/// </summary>
			public bool Takes(char key)
			{
				KeyPressEventArgs e = new KeyPressEventArgs(key);
				this.OnKeyPress(e);
				return !e.Handled;
			}

			public void Press(Keys key)
			{
				// Raises KeyDown on this box as if it had focus, so a group the box was added to
				// sees the key as coming from the box.
				this.OnKeyDown(new KeyEventArgs(key));
			}
		}

		[Fact]
		public void NumberBoxesTakeOnlyDigitsAndCurrencyValuesHaveSeparators()
		{
			Dialog.Run("", delegate
			{
				KeyBox box = new KeyBox();
				box.TextBoxType = TextBoxType.Number;
				Assert.True(box.Takes('7'));
				Assert.True(box.Takes('\b'));
				Assert.False(box.Takes('a'));
				// A minus sign is refused in a Number box until AllowNegativeNumber is set on the
				// next line.
				Assert.False(box.Takes('-'));
				box.AllowNegativeNumber = true;
				Assert.True(box.Takes('-'));
				box.TextBoxType = TextBoxType.Normal;
				Assert.True(box.Takes('a'));

				box.TextBoxType = TextBoxType.Currency;
				// Setting Value shows the number with thousands separators, so 10000 reads
				// "10,000". Reading Value back parses the separators out, and empty text reads as
				// 0.
				box.Value = 10000m;
				Assert.Equal("10,000", box.Text);
				Assert.Equal(10000m, box.Value);
				box.Text = "";
				Assert.Equal(0m, box.Value);
			});
		}

		[Fact]
		public void EnterMovesToTheNextFocusableControlOfTheGroupAndResetEmptiesThem()
		{
			Dialog.Run("", delegate
			{
				Form form = new Form();
				KeyBox first = new KeyBox();
				TextBox hidden = new TextBox();
				TextBox last = new TextBox();
				// The hidden box is in the group but cannot take focus, so Enter from the first
				// box has to skip it and land on the last one.
				hidden.Visible = false;
				ControlKeyHandler group = new ControlKeyHandler();
				foreach(TextBox box in new TextBox[] { first, hidden, last })
				{
					// Every box starts with text, so an empty concatenation after ResetControl
					// proves all three were cleared, the hidden one included.
					box.Text = "x";
					form.Controls.Add(box);
					group.AddControl(box);
				}
				// The form is shown so that Focus and ActiveControl have a live window to act on.
				form.Show();
				first.Focus();
				first.Press(Keys.Enter);
				Assert.Same(last, form.ActiveControl);
				group.ResetControl();
				Assert.Equal("", first.Text + hidden.Text + last.Text);
				form.Close();
			});
		}
	}
}
