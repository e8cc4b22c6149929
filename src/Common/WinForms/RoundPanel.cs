using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Torbebex.Sol.Common.WinForms
{
	/// <summary>
	/// A white Panel with rounded corners.
	/// </summary>
	public class RoundPanel : Panel
	{
		private const int CORNER_RADIUS = 8;

		#region constructor

		/// <summary>
		/// Initialize
		/// </summary>
		public RoundPanel()
		{
			this.BackColor = Color.White;
		}

		#endregion constructor

		#region common function

		protected override void OnSizeChanged(EventArgs e)
		{
			SetRoundRegion(this, CORNER_RADIUS);
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Clips the control to a rectangle with corners of the given radius; 0 or less keeps it
		/// square.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="radius"></param>
		internal static void SetRoundRegion(Control control, int radius)
		{
			if(radius <= 0)
			{
				control.Region = null;
				return;
			}
			int d = radius * 2;
			GraphicsPath path = new GraphicsPath();
			path.AddArc(0, 0, d, d, 180, 90);
			path.AddArc(control.Width - d, 0, d, d, 270, 90);
			path.AddArc(control.Width - d, control.Height - d, d, d, 0, 90);
			path.AddArc(0, control.Height - d, d, d, 90, 90);
			path.CloseFigure();
			control.Region = new Region(path);
		}

		#endregion common function
	}
}
