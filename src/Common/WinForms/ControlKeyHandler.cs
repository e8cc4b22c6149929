using System.Collections.Generic;
using System.Windows.Forms;

namespace Torbebex.Sol.Common.WinForms
{
	/// <summary>
	/// A group of input controls: Enter in one moves the focus to the next of the group that
	/// can take it, and ResetControl empties them all.
	/// </summary>
	public class ControlKeyHandler
	{
		private List<Control> _controls = new List<Control>();

		#region common function

		/// <summary>
		/// Puts the control into the group, after the ones added before it.
		/// </summary>
		/// <param name="control"></param>
		public void AddControl(Control control)
		{
			this._controls.Add(control);
			control.KeyDown += new KeyEventHandler(this.control_KeyDown);
		}

		/// <summary>
		/// Empties every control of the group.
		/// </summary>
		public void ResetControl()
		{
			foreach(Control control in this._controls)
			{
				control.Text = "";
			}
		}

		#endregion common function

		#region event handler

		private void control_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode != Keys.Enter)
			{
				return;
			}
			for(int i = this._controls.IndexOf((Control)sender) + 1; i < this._controls.Count; i++)
			{
				if(this._controls[i].CanFocus)
				{
					this._controls[i].Focus();
					e.SuppressKeyPress = true;
					return;
				}
			}
		}

		#endregion event handler
	}
}
