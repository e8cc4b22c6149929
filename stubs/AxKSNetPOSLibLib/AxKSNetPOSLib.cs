// Stand-in for the serial card reader with its sign pad (the AxKSNetPOSLib ActiveX control),
// which can't be had here. The device's input is the program's standard input: a line
// "swipe DATA" is a card swiped while the port is open, any other line is the pad's next entry.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace AxKSNetPOSLibLib
{
	/// <summary>
	/// Handles a card read on the reader.
	/// </summary>
	public delegate void _DKSNetPOSLibEvents_OnReadMSREventHandler(object sender, _DKSNetPOSLibEvents_OnReadMSREvent e);

	/// <summary>
	/// The data of a card read on the reader.
	/// </summary>
	public class _DKSNetPOSLibEvents_OnReadMSREvent
	{
		/// <summary>
		/// The track data, such as "1234567890123456=2812...".
		/// </summary>
		public string data;

		public _DKSNetPOSLibEvents_OnReadMSREvent(string data)
		{
			this.data = data;
		}
	}

	/// <summary>
	/// The card reader with its sign pad.
	/// </summary>
	public class AxKSNetPOSLib : Control, ISupportInitialize
	{
		private const string SWIPE = "swipe ";

		// The device is one per program: its input, its pad entries and the reader whose port is open.
		private static readonly object _lock = new object();
		private static readonly Queue<string> _padEntries = new Queue<string>();
		private static bool _reading = false;
		private static AxKSNetPOSLib _open = null;

		private AxHost.State _ocxState = null;
		private SynchronizationContext _context = null;

		/// <summary>
		/// Raised on the thread that opened the port when a card is swiped.
		/// </summary>
		public event _DKSNetPOSLibEvents_OnReadMSREventHandler OnReadMSR;

		#region properties

		/// <summary>
		/// The control's saved state, kept only.
		/// </summary>
		public AxHost.State OcxState
		{
			get{return this._ocxState;}
			set{this._ocxState = value;}
		}

		#endregion properties

		#region ISupportInitialize

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		#endregion ISupportInitialize

		#region device

		/// <summary>
		/// Closes the port; swipes are dropped until SetConfig opens it again.
		/// </summary>
		public void ClosePort()
		{
			lock(_lock)
			{
				if(_open == this)
				{
					_open = null;
				}
			}
		}

		/// <summary>
		/// Checks a port.
		/// </summary>
		/// <returns>0 when usable, negative unless port >= 1 and baudRate > 0</returns>
		public int CheckPort(short port, int baudRate)
		{
			return (port >= 1 && baudRate > 0) ? 0 : -1;
		}

		/// <summary>
		/// Opens the port. Swipes are raised through the SynchronizationContext of the calling
		/// thread; the device's input is read from here on.
		/// </summary>
		public void SetConfig(string logFolder, short port, int baudRate)
		{
			lock(_lock)
			{
				this._context = SynchronizationContext.Current;
				_open = this;
				if(!_reading)
				{
					_reading = true;
					Thread reader = new Thread(new ThreadStart(ReadInput));
					reader.IsBackground = true;
					reader.Start();
				}
			}
		}

		/// <summary>
		/// Shows the four lines on the pad (written to standard output) and waits for the pad's
		/// next entry: a signature when sign, else a typed entry.
		/// </summary>
		/// <returns>the entry, or "" at the end of input</returns>
		public string ReadPad(bool sign, string[] lines)
		{
			Console.WriteLine("[sign pad] {0}: {1}", sign ? "sign" : "type", string.Join(" / ", lines));
			lock(_lock)
			{
				while(_padEntries.Count == 0 && _reading)
				{
					Monitor.Wait(_lock);
				}
				return (_padEntries.Count > 0) ? _padEntries.Dequeue() : "";
			}
		}

		private static void ReadInput()
		{
			string line;
			while((line = Console.In.ReadLine()) != null)
			{
				lock(_lock)
				{
					if(!line.StartsWith(SWIPE))
					{
						_padEntries.Enqueue(line);
						Monitor.PulseAll(_lock);
					}
					else if(_open != null)
					{
						_open._context.Post(new SendOrPostCallback(_open.RaiseOnReadMSR), line.Substring(SWIPE.Length));
					}
				}
			}
			lock(_lock)
			{
				_reading = false;
				Monitor.PulseAll(_lock);
			}
		}

		private void RaiseOnReadMSR(object data)
		{
			if(this.OnReadMSR != null)
			{
				this.OnReadMSR(this, new _DKSNetPOSLibEvents_OnReadMSREvent((string)data));
			}
		}

		#endregion device
	}
}
