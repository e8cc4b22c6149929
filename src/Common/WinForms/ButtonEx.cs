using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torbebex.Sol.Common.WinForms
{
	/// <summary>
	/// A Button with rounded corners whose caption is ButtonText followed by its ShortCut, as in
	/// "승 인(F3)" or "닫기(&amp;C)", and whose Image is drawn at ImageSize.
	/// </summary>
	public class ButtonEx : Button
	{
		private string _buttonText = "";
		private string _shortCut = "";
		private int _cornerRadius = 0;
		private Image _image = null;
		private Size _imageSize = new Size(16, 16);

		#region properties

		/// <summary>
		/// The caption, without the short cut.
		/// </summary>
		public string ButtonText
		{
			get{return this._buttonText;}
			set
			{
				this._buttonText = value;
				this.UpdateText();
			}
		}

		/// <summary>
		/// The key shown after the caption; "&amp;C" makes Alt+C the button's mnemonic.
		/// </summary>
		public string ShortCut
		{
			get{return this._shortCut;}
			set
			{
				this._shortCut = value;
				this.UpdateText();
			}
		}

		/// <summary>
		/// The radius of the rounded corners; 0 keeps them square.
		/// </summary>
		public int CornerRadius
		{
			get{return this._cornerRadius;}
			set
			{
				this._cornerRadius = value;
				RoundPanel.SetRoundRegion(this, value);
			}
		}

		/// <summary>
		/// The image, drawn at ImageSize.
		/// </summary>
		public new Image Image
		{
			get{return this._image;}
			set
			{
				this._image = value;
				this.UpdateImage();
			}
		}

		/// <summary>
		/// The size the image is drawn at.
		/// </summary>
		public Size ImageSize
		{
			get{return this._imageSize;}
			set
			{
				this._imageSize = value;
				this.UpdateImage();
			}
		}

		#endregion properties

		#region common function

		private void UpdateText()
		{
			this.Text = (this._shortCut == "") ? this._buttonText : string.Format("{0}({1})", this._buttonText, this._shortCut);
		}

		private void UpdateImage()
		{
			base.Image = (this._image == null) ? null : new Bitmap(this._image, this._imageSize);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			RoundPanel.SetRoundRegion(this, this._cornerRadius);
			base.OnSizeChanged(e);
		}

		#endregion common function
	}
}
