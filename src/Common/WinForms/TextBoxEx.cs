using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Torbebex.Sol.Common.WinForms
{
	/// <summary>
	/// A TextBox whose Number and Currency types take only digits from the keyboard, that shows
	/// FocusBackColor while it has the focus, and that reads and writes its number as Value.
	/// </summary>
	public class TextBoxEx : TextBox
	{
		private TextBoxType _textBoxType = TextBoxType.Normal;
		private bool _allowNegativeNumber = false;
		private Color _focusBackColor = SystemColors.Window;
		private Color _leaveBackColor = SystemColors.Window;

		#region properties

		/// <summary>
		/// What the box takes from the keyboard, and how Value writes the text.
		/// </summary>
		public TextBoxType TextBoxType
		{
			get{return this._textBoxType;}
			set{this._textBoxType = value;}
		}

		/// <summary>
		/// Whether a Number or Currency box takes '-' too.
		/// </summary>
		public bool AllowNegativeNumber
		{
			get{return this._allowNegativeNumber;}
			set{this._allowNegativeNumber = value;}
		}

		/// <summary>
		/// The back colour while the box has the focus.
		/// </summary>
		public Color FocusBackColor
		{
			get{return this._focusBackColor;}
			set{this._focusBackColor = value;}
		}

		/// <summary>
		/// The number in the box; an empty box or one that holds no number reads 0. Setting it
		/// writes the text, a Currency box with thousands separators.
		/// </summary>
		public decimal Value
		{
			get
			{
				decimal value;
				if(decimal.TryParse(this.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
				{
					return value;
				}
				return 0;
			}
			set
			{
				this.Text = (this._textBoxType == TextBoxType.Currency) ? value.ToString("N0") : value.ToString();
			}
		}

		#endregion properties

		#region event handler

		/// <summary>
		/// A Number or Currency box drops every key but digits, control keys and, when
		/// AllowNegativeNumber, '-'. Text set by code stays as given.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if(this._textBoxType != TextBoxType.Normal
				&& !char.IsDigit(e.KeyChar)
				&& !char.IsControl(e.KeyChar)
				&& !(this._allowNegativeNumber && e.KeyChar == '-'))
			{
				e.Handled = true;
			}
			base.OnKeyPress(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			this._leaveBackColor = this.BackColor;
			this.BackColor = this._focusBackColor;
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			this.BackColor = this._leaveBackColor;
			base.OnLostFocus(e);
		}

		#endregion event handler
	}
}
