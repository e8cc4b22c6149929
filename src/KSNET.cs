using AxKSNetPOSLibLib;

namespace Torbebex.Sol.Pay
{
	/// <summary>
	/// The card terminal: the reader control of a FrmRequestApproval, set up on the caller's
	/// serial port, and its sign pad. The caller creates it over the dialog and hands it in as
	/// FrmRequestApproval._ksnet.
	/// </summary>
	public class KSNET
	{
		private FrmRequestApproval _form;
		private SerialInfo _settings;
		private AxKSNetPOSLib _pos = null;

		#region constructor

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="form">the dialog whose reader control is the terminal</param>
		/// <param name="settings">the reader's serial port</param>
		public KSNET(FrmRequestApproval form, SerialInfo settings)
		{
			this._form = form;
			this._settings = settings;
		}

		#endregion constructor

		#region terminal

		/// <summary>
		/// Checks and configures the reader's port through the dialog, and keeps the reader
		/// control it returns.
		/// </summary>
		/// <returns>whether the terminal is ready</returns>
		public bool PayCatSettings()
		{
			this._pos = this._form.PayCatSettings(this._settings);
			return this._pos != null;
		}

		/// <summary>
		/// Shows the four lines on the sign pad and asks for a signature or a typed entry.
		/// </summary>
		/// <param name="type">SIGN or INPUTTEXT</param>
		/// <param name="lines">the four lines the pad shows</param>
		/// <returns>what the pad gave, or "" for nothing or when no terminal is set up</returns>
		public string ShowSignPadDialog(InputType type, string[] lines)
		{
			if(this._pos == null)
			{
				return "";
			}
			return this._pos.ReadPad(type == InputType.SIGN, lines);
		}

		#endregion terminal
	}
}
