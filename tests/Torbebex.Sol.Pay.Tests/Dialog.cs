using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Torbebex.Sol.Pay;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torbebex.Sol.Pay.Tests
{
	/// <summary>
	/// Opens FrmRequestApproval as a POS program does and drives it as a cashier would: every
	/// form lives on one UI thread, and the message boxes it shows are recorded and closed.
	/// </summary>
	internal class Dialog
	{
		private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

		public FrmRequestApproval Form;
		public PayRequestMsg Msg = new PayRequestMsg();
		public KSNET Ksnet;
		/// <summary>"caption: text" of each message box, in order.</summary>
		public List<string> Boxes = new List<string>();
		public DialogResult Result;
		public bool StayedOpen;

		static Dialog()
		{
			Thread thread = new Thread(new ThreadStart(Loop));
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		private static void Loop()
		{
			foreach(Action action in _work.GetConsumingEnumerable())
			{
				action();
			}
		}

		/// <summary>
		/// Runs the test body on the UI thread, with the device's input given.
		/// </summary>
		public static void Run(string deviceInput, Action body)
		{
			Exception error = null;
			ManualResetEvent done = new ManualResetEvent(false);
			Console.SetIn(new StringReader(deviceInput));
			_work.Add(delegate
			{
				try
				{
					body();
				}
				catch(Exception ex)
				{
					error = ex;
				}
				done.Set();
			});
			Assert.True(done.WaitOne(60000), "the UI thread did not finish");
			if(error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		/// <summary>
		/// The caller's part: the dialog, a KSNET over it on the given port, the request and the server.
		/// </summary>
		public Dialog(RequestType type, string comPort, int serverPort)
		{
			this.Form = new FrmRequestApproval();
			SerialInfo serial = new SerialInfo();
			serial.com_port = comPort;
			serial.baud_rate = 9600;
			this.Ksnet = new KSNET(this.Form, serial);
			this.Msg.CATID = "DPT0TEST03";
			this.Msg.BusinessNo = "123-45-67890";
			this.Msg.MsgNo = "000123";
			this.Form._ksnet = this.Ksnet;
			this.Form.Type = type;
			this.Form.SetServerInfo("127.0.0.1", serverPort);
		}

		/// <summary>
		/// Shows the dialog, does the cashier's part once it is open and closes it if it stays
		/// open. A timer is busy while its handler runs, so the boxes have a timer of their own.
		/// </summary>
		public void Show(Action cashier)
		{
			System.Windows.Forms.Timer boxes = new System.Windows.Forms.Timer();
			System.Windows.Forms.Timer act = new System.Windows.Forms.Timer();
			boxes.Interval = act.Interval = 30;
			boxes.Tick += delegate
			{
				foreach(Form box in CopyOpenForms())
				{
					if(box.GetType().Name == "MessageBoxForm")
					{
						FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
						this.Boxes.Add(box.Text + ": " + text.GetValue(box));
						box.Close();
					}
				}
			};
			act.Tick += delegate
			{
				if(this.Form.Visible)
				{
					act.Stop();
					cashier();
					if(this.Form.Visible && this.Form.DialogResult == DialogResult.None)
					{
						this.StayedOpen = true;
						this.Form.Close();
					}
				}
			};
			this.Form.RequestMsg = this.Msg;
			boxes.Start();
			act.Start();
			this.Result = this.Form.ShowDialog();
			boxes.Stop();
			act.Stop();
		}

		private static Form[] CopyOpenForms()
		{
			Form[] forms = new Form[Application.OpenForms.Count];
			((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
			return forms;
		}

		public Control Find(string name)
		{
			return this.Form.Controls.Find(name, true)[0];
		}

		public string Text(string name)
		{
			return this.Find(name).Text;
		}

		public void Type(string name, string text)
		{
			this.Find(name).Text = text;
		}

		public void Click(string name)
		{
			((Button)this.Find(name)).PerformClick();
		}

		/// <summary>
		/// Presses a key on the dialog (it sees keys first: KeyPreview).
		/// </summary>
		public void Press(Keys keys)
		{
			MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
			onKeyDown.Invoke(this.Form, new object[] { new KeyEventArgs(keys) });
		}

		/// <summary>
		/// Lets the dialog handle what was posted to it until the condition holds.
		/// </summary>
		public static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(5);
			while(!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}
	}
}
