/*
 * Collects credit-card or cash-receipt details, sends them as a fixed-layout request through the
 * `_ksnetAdsl` COM object, and turns the reply into `ResponseMsg`. The caller first sets
 * `RequestMsg`, `Type`, `IsRequestBoth`, `_ksnet` and the server address, then shows the form.
 * `OnLoad` arranges the card or cash panel for the request type and creates the COM object. OK or
 * F3 calls `_ksnet.PayCatSettings`, then one of four validating methods, each of which calls one
 * `Send*` method. That method frames the message with STX/FS/ETX/CR, sends it, and reads the reply
 * byte at offset 31 for "O". It then fills `_res_msg` and sets `DialogResult`. `_msg` is shared
 * state: a card swipe writes its `CardNo` and `EntryMode`, `ResetControls` sets `EntryMode` back
 * to "K", and the send methods pad or change its fields in place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Torbebex.Sol.Common.WinForms;

namespace Torbebex.Sol.Pay
{
	/// <summary>
	/// Summary description for frmRequestApproval.
	/// </summary>
	public class FrmRequestApproval : Form
	{
		private System.ComponentModel.IContainer components = null;
		protected Torbebex.Sol.Common.WinForms.ButtonEx btnClose;
		/// <summary>
		/// Hidden ActiveX control. Its `OnReadMSR` event feeds swiped card data into the form, and
		/// `PayCatSettings` opens its serial port.
		/// </summary>
		private AxKSNetPOSLibLib.AxKSNetPOSLib axPOS;
		private Torbebex.Sol.Common.WinForms.RoundPanel pnlCardRequest;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtPrice;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtMonthly;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtDate;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtCardNo;
		private System.Windows.Forms.Label label7;
		protected Torbebex.Sol.Common.WinForms.ButtonEx btnOK;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtCancelNo;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.DateTimePicker dtpCancelDate;
		private System.Windows.Forms.Label label13;
		private Torbebex.Sol.Common.WinForms.RoundPanel pnlCashRequest;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtUserNo;
		private System.Windows.Forms.Label label16;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtCashPrice;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.RadioButton radCompany;
		private System.Windows.Forms.RadioButton radUser;
		private System.Windows.Forms.Label lblCashInfo;
		private System.Windows.Forms.DateTimePicker dtpCashCancelDate;
		private System.Windows.Forms.Label label21;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtCashCancelNo;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Panel pnlCardCancel;
		private System.Windows.Forms.Panel pnlCashCancel;
		private System.Windows.Forms.Panel pnlMsg;
		private Torbebex.Sol.Common.WinForms.TextBoxEx txtRetMsg;
		protected Torbebex.Sol.Common.WinForms.ButtonEx btnPhone;
		private System.Windows.Forms.Label label1;

		// 응답 STX, ETX
		private string STX = Convert.ToChar(0x02).ToString();
		/// <summary>
		/// STX (above) follows the four-digit length prefix of every request. ETX here, then CR,
		/// end every request.
		/// </summary>
		private string ETX = Convert.ToChar(0x03).ToString();
		private string CR = Convert.ToChar(0x0D).ToString();
		/// <summary>
		/// FS separates the card or user number block from the amount fields, and closes the
		/// trailing block before ETX.
		/// </summary>
		private string FS = Convert.ToChar(0x1C).ToString();

		/// <summary>
		/// Empty until `SetServerInfo` runs. Every `Send*` method passes it, with `SERVER_PORT`, to
		/// `RequestApproval`.
		/// </summary>
		private string SERVER_IP = string.Empty;
		/// <summary>
		/// Korean code page. Replies are turned into bytes with it, so every reply offset below
		/// counts bytes, not characters; a Korean character takes two bytes.
		/// </summary>
		System.Text.Encoding	krEncode = System.Text.Encoding.GetEncoding("ks_c_5601-1987");

		/// <summary>
		/// Default port, replaced by `SetServerInfo`.
		/// </summary>
		private int SERVER_PORT = 9531;
		/// <summary>
		/// Groups the card-panel input boxes so `ResetControls` can call `ResetControl` on all of
		/// them at once. `_khCash` does the same for the cash panel.
		/// </summary>
		private ControlKeyHandler _khCard = new ControlKeyHandler();
		private ControlKeyHandler _khCash = new ControlKeyHandler();
		/// <summary>
		/// Must be set by the caller before OK, F3 or F2 is used, because `btnOK_Click` and
		/// `btnPhone_Click` call into it without a null check.
		/// </summary>
		public KSNET _ksnet;		
		/// <summary>
		/// Request data shared by every method. It is replaced through `RequestMsg` and changed in
		/// place by the swipe handler, `ResetControls` and the request and send methods.
		/// </summary>
		private PayRequestMsg _msg = new PayRequestMsg();
		/// <summary>
		/// Result read by the caller after the dialog closes. `IsSuccess` becomes true only on an
		/// approved reply.
		/// </summary>
		private PayResponseMsg _res_msg = new PayResponseMsg();
		/// <summary>
		/// Created in `OnLoad`, so no `Send*` method can run before the form has loaded.
		/// </summary>
		private KSNETADSLLib.KSNETCOMADSLClass _ksnetAdsl = null;
		/// <summary>
		/// Decides which panel `OnLoad` shows and which method `btnOK_Click` calls.
		/// </summary>
		private RequestType _type;
        /// <summary>
        /// When true, a successful card approval appends its summary to `_msg.ReceiptMsgContent`.
        /// </summary>
        private bool _bRequestBoth = false;
		#region constructor/dispose

		/// <summary>
		/// Initialize
		/// </summary>
		public FrmRequestApproval()
		{
			// Must run first: it creates the text boxes that the key handlers register below.
			InitializeComponent();
			_khCard.AddControl(this.txtCardNo);
			_khCard.AddControl(this.txtDate);
			_khCard.AddControl(this.txtPrice);
			_khCard.AddControl(this.txtMonthly);
			_khCard.AddControl(this.txtCancelNo);

			_khCash.AddControl(this.txtUserNo);
			_khCash.AddControl(this.txtCashPrice);
			_khCash.AddControl(this.txtCashCancelNo);

			// Starts as failure, so a dialog closed without an approved reply reports failure.
			_res_msg.IsSuccess = false;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion constructor/dispose

		#region Windows Form Designer generated code

		/// <summary>
		/// Designer layout. The card panel sits at the left and the cash panel at x 412, off to the
		/// right. `OnLoad` hides one panel, moves the other to (12, 30) and narrows the form.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRequestApproval));
			this.btnClose = new Torbebex.Sol.Common.WinForms.ButtonEx();
			this.pnlCardRequest = new Torbebex.Sol.Common.WinForms.RoundPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.pnlCardCancel = new System.Windows.Forms.Panel();
			this.txtCancelNo = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.dtpCancelDate = new System.Windows.Forms.DateTimePicker();
			this.label8 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.txtCardNo = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.txtDate = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.txtMonthly = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtPrice = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.btnOK = new Torbebex.Sol.Common.WinForms.ButtonEx();
			this.pnlCashRequest = new Torbebex.Sol.Common.WinForms.RoundPanel();
			this.btnPhone = new Torbebex.Sol.Common.WinForms.ButtonEx();
			this.pnlCashCancel = new System.Windows.Forms.Panel();
			this.txtCashCancelNo = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.dtpCashCancelDate = new System.Windows.Forms.DateTimePicker();
			this.label22 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.lblCashInfo = new System.Windows.Forms.Label();
			this.radCompany = new System.Windows.Forms.RadioButton();
			this.radUser = new System.Windows.Forms.RadioButton();
			this.txtUserNo = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.label16 = new System.Windows.Forms.Label();
			this.txtCashPrice = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.label18 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.pnlMsg = new System.Windows.Forms.Panel();
			this.txtRetMsg = new Torbebex.Sol.Common.WinForms.TextBoxEx();
			this.axPOS = new AxKSNetPOSLibLib.AxKSNetPOSLib();
			this.pnlCardRequest.SuspendLayout();
			this.pnlCardCancel.SuspendLayout();
			this.pnlCashRequest.SuspendLayout();
			this.pnlCashCancel.SuspendLayout();
			this.pnlMsg.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axPOS)).BeginInit();
			this.SuspendLayout();
			// 
			// btnClose
			// 
			this.btnClose.BackColor = System.Drawing.Color.Transparent;
			this.btnClose.ButtonText = "닫기";
			this.btnClose.CornerRadius = 2;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
			this.btnClose.ImageSize = new System.Drawing.Size(18, 22);
			this.btnClose.Location = new System.Drawing.Point(317, 113);
			this.btnClose.Name = "btnClose";
			this.btnClose.ShortCut = "&C";
			this.btnClose.Size = new System.Drawing.Size(78, 29);
			this.btnClose.TabIndex = 1;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// pnlCardRequest
			// 
			this.pnlCardRequest.Controls.Add(this.label1);
			this.pnlCardRequest.Controls.Add(this.pnlCardCancel);
			this.pnlCardRequest.Controls.Add(this.txtCardNo);
			this.pnlCardRequest.Controls.Add(this.txtDate);
			this.pnlCardRequest.Controls.Add(this.txtMonthly);
			this.pnlCardRequest.Controls.Add(this.label6);
			this.pnlCardRequest.Controls.Add(this.label5);
			this.pnlCardRequest.Controls.Add(this.txtPrice);
			this.pnlCardRequest.Controls.Add(this.label3);
			this.pnlCardRequest.Controls.Add(this.label2);
			this.pnlCardRequest.Controls.Add(this.label4);
			this.pnlCardRequest.Location = new System.Drawing.Point(12, 30);
			this.pnlCardRequest.Name = "pnlCardRequest";
			this.pnlCardRequest.Size = new System.Drawing.Size(307, 215);
			this.pnlCardRequest.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(158, 116);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(93, 12);
			this.label1.TabIndex = 216;
			this.label1.Text = "개월 (0: 일시불)";
			// 
			// pnlCardCancel
			// 
			this.pnlCardCancel.BackColor = System.Drawing.Color.White;
			this.pnlCardCancel.Controls.Add(this.txtCancelNo);
			this.pnlCardCancel.Controls.Add(this.dtpCancelDate);
			this.pnlCardCancel.Controls.Add(this.label8);
			this.pnlCardCancel.Controls.Add(this.label13);
			this.pnlCardCancel.Location = new System.Drawing.Point(10, 137);
			this.pnlCardCancel.Name = "pnlCardCancel";
			this.pnlCardCancel.Size = new System.Drawing.Size(265, 58);
			this.pnlCardCancel.TabIndex = 215;
			// 
			// txtCancelNo
			// 
			this.txtCancelNo.AllowNegativeNumber = false;
			this.txtCancelNo.BackColor = System.Drawing.SystemColors.Window;
			this.txtCancelNo.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtCancelNo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtCancelNo.ForeColor = System.Drawing.Color.Black;
			this.txtCancelNo.Location = new System.Drawing.Point(88, 2);
			this.txtCancelNo.MaxLength = 2048;
			this.txtCancelNo.Name = "txtCancelNo";
			this.txtCancelNo.Size = new System.Drawing.Size(103, 26);
			this.txtCancelNo.TabIndex = 211;
			this.txtCancelNo.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Number;
			this.txtCancelNo.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// dtpCancelDate
			// 
			this.dtpCancelDate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dtpCancelDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpCancelDate.Location = new System.Drawing.Point(88, 32);
			this.dtpCancelDate.Name = "dtpCancelDate";
			this.dtpCancelDate.Size = new System.Drawing.Size(103, 22);
			this.dtpCancelDate.TabIndex = 214;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.BackColor = System.Drawing.Color.White;
			this.label8.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label8.Image = ((System.Drawing.Image)(resources.GetObject("label8.Image")));
			this.label8.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label8.Location = new System.Drawing.Point(5, 9);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(72, 12);
			this.label8.TabIndex = 210;
			this.label8.Text = "   승인번호";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.BackColor = System.Drawing.Color.White;
			this.label13.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label13.Image = ((System.Drawing.Image)(resources.GetObject("label13.Image")));
			this.label13.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label13.Location = new System.Drawing.Point(5, 38);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(72, 12);
			this.label13.TabIndex = 213;
			this.label13.Text = "   승인일자";
			// 
			// txtCardNo
			// 
			this.txtCardNo.AllowNegativeNumber = false;
			this.txtCardNo.BackColor = System.Drawing.SystemColors.Window;
			this.txtCardNo.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtCardNo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtCardNo.Location = new System.Drawing.Point(98, 19);
			this.txtCardNo.MaxLength = 2048;
			this.txtCardNo.Name = "txtCardNo";
			this.txtCardNo.Size = new System.Drawing.Size(189, 26);
			this.txtCardNo.TabIndex = 1;
			this.txtCardNo.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Number;
			this.txtCardNo.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// txtDate
			// 
			this.txtDate.AllowNegativeNumber = false;
			this.txtDate.BackColor = System.Drawing.SystemColors.Window;
			this.txtDate.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtDate.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtDate.Location = new System.Drawing.Point(98, 49);
			this.txtDate.MaxLength = 2048;
			this.txtDate.Name = "txtDate";
			this.txtDate.Size = new System.Drawing.Size(57, 26);
			this.txtDate.TabIndex = 212;
			this.txtDate.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Number;
			this.txtDate.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// txtMonthly
			// 
			this.txtMonthly.AllowNegativeNumber = false;
			this.txtMonthly.BackColor = System.Drawing.SystemColors.Window;
			this.txtMonthly.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtMonthly.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtMonthly.ForeColor = System.Drawing.Color.Black;
			this.txtMonthly.Location = new System.Drawing.Point(98, 109);
			this.txtMonthly.MaxLength = 2048;
			this.txtMonthly.Name = "txtMonthly";
			this.txtMonthly.Size = new System.Drawing.Size(57, 26);
			this.txtMonthly.TabIndex = 211;
			this.txtMonthly.Text = "0";
			this.txtMonthly.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txtMonthly.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Number;
			this.txtMonthly.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.BackColor = System.Drawing.Color.White;
			this.label6.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label6.Image = ((System.Drawing.Image)(resources.GetObject("label6.Image")));
			this.label6.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label6.Location = new System.Drawing.Point(15, 116);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(72, 12);
			this.label6.TabIndex = 210;
			this.label6.Text = "   할부개월";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.BackColor = System.Drawing.Color.White;
			this.label5.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label5.Image = ((System.Drawing.Image)(resources.GetObject("label5.Image")));
			this.label5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label5.Location = new System.Drawing.Point(15, 86);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(72, 12);
			this.label5.TabIndex = 209;
			this.label5.Text = "   결제금액";
			// 
			// txtPrice
			// 
			this.txtPrice.AllowNegativeNumber = false;
			this.txtPrice.BackColor = System.Drawing.SystemColors.Window;
			this.txtPrice.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtPrice.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtPrice.ForeColor = System.Drawing.Color.Blue;
			this.txtPrice.Location = new System.Drawing.Point(98, 79);
			this.txtPrice.MaxLength = 20;
			this.txtPrice.Name = "txtPrice";
			this.txtPrice.Size = new System.Drawing.Size(104, 26);
			this.txtPrice.TabIndex = 208;
			this.txtPrice.Text = "0";
			this.txtPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtPrice.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Currency;
			this.txtPrice.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.BackColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(161, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(85, 12);
			this.label3.TabIndex = 207;
			this.label3.Text = "(YYMM: 1501)";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label2.Image = ((System.Drawing.Image)(resources.GetObject("label2.Image")));
			this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label2.Location = new System.Drawing.Point(15, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 12);
			this.label2.TabIndex = 205;
			this.label2.Text = "   유효기간";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.BackColor = System.Drawing.Color.White;
			this.label4.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label4.Image = ((System.Drawing.Image)(resources.GetObject("label4.Image")));
			this.label4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label4.Location = new System.Drawing.Point(15, 26);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 12);
			this.label4.TabIndex = 203;
			this.label4.Text = "   카드번호";
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblTitle.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(16)))), ((int)(((byte)(100)))));
			this.lblTitle.Image = ((System.Drawing.Image)(resources.GetObject("lblTitle.Image")));
			this.lblTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblTitle.Location = new System.Drawing.Point(10, 9);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.lblTitle.Size = new System.Drawing.Size(203, 18);
			this.lblTitle.TabIndex = 201;
			this.lblTitle.Text = "    신용카드 승인요청 정보";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.Color.Transparent;
			this.label7.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(16)))), ((int)(((byte)(100)))));
			this.label7.Image = ((System.Drawing.Image)(resources.GetObject("label7.Image")));
			this.label7.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label7.Location = new System.Drawing.Point(-1, -3);
			this.label7.Name = "label7";
			this.label7.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.label7.Size = new System.Drawing.Size(186, 18);
			this.label7.TabIndex = 203;
			this.label7.Text = "    요청 결과";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnOK
			// 
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonText = "요 청";
			this.btnOK.CornerRadius = 2;
			this.btnOK.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.btnOK.ImageSize = new System.Drawing.Size(18, 18);
			this.btnOK.Location = new System.Drawing.Point(325, 30);
			this.btnOK.Name = "btnOK";
			this.btnOK.ShortCut = "F3";
			this.btnOK.Size = new System.Drawing.Size(81, 215);
			this.btnOK.TabIndex = 213;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// pnlCashRequest
			// 
			this.pnlCashRequest.Controls.Add(this.btnPhone);
			this.pnlCashRequest.Controls.Add(this.pnlCashCancel);
			this.pnlCashRequest.Controls.Add(this.lblCashInfo);
			this.pnlCashRequest.Controls.Add(this.radCompany);
			this.pnlCashRequest.Controls.Add(this.radUser);
			this.pnlCashRequest.Controls.Add(this.txtUserNo);
			this.pnlCashRequest.Controls.Add(this.label16);
			this.pnlCashRequest.Controls.Add(this.txtCashPrice);
			this.pnlCashRequest.Controls.Add(this.label18);
			this.pnlCashRequest.Controls.Add(this.label19);
			this.pnlCashRequest.Location = new System.Drawing.Point(412, 30);
			this.pnlCashRequest.Name = "pnlCashRequest";
			this.pnlCashRequest.Size = new System.Drawing.Size(307, 215);
			this.pnlCashRequest.TabIndex = 2;
			// 
			// btnPhone
			// 
			this.btnPhone.BackColor = System.Drawing.Color.Transparent;
			this.btnPhone.ButtonText = "신분확인번호 요청";
			this.btnPhone.CornerRadius = 2;
			this.btnPhone.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.btnPhone.ImageSize = new System.Drawing.Size(18, 22);
			this.btnPhone.Location = new System.Drawing.Point(118, 60);
			this.btnPhone.Name = "btnPhone";
			this.btnPhone.ShortCut = "F2";
			this.btnPhone.Size = new System.Drawing.Size(173, 23);
			this.btnPhone.TabIndex = 218;
			this.btnPhone.Click += new System.EventHandler(this.btnPhone_Click);
			// 
			// pnlCashCancel
			// 
			this.pnlCashCancel.BackColor = System.Drawing.Color.White;
			this.pnlCashCancel.Controls.Add(this.txtCashCancelNo);
			this.pnlCashCancel.Controls.Add(this.dtpCashCancelDate);
			this.pnlCashCancel.Controls.Add(this.label22);
			this.pnlCashCancel.Controls.Add(this.label21);
			this.pnlCashCancel.Location = new System.Drawing.Point(11, 114);
			this.pnlCashCancel.Name = "pnlCashCancel";
			this.pnlCashCancel.Size = new System.Drawing.Size(264, 55);
			this.pnlCashCancel.TabIndex = 219;
			// 
			// txtCashCancelNo
			// 
			this.txtCashCancelNo.AllowNegativeNumber = false;
			this.txtCashCancelNo.BackColor = System.Drawing.SystemColors.Window;
			this.txtCashCancelNo.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtCashCancelNo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtCashCancelNo.ForeColor = System.Drawing.Color.Black;
			this.txtCashCancelNo.Location = new System.Drawing.Point(107, 2);
			this.txtCashCancelNo.MaxLength = 2048;
			this.txtCashCancelNo.Name = "txtCashCancelNo";
			this.txtCashCancelNo.Size = new System.Drawing.Size(92, 26);
			this.txtCashCancelNo.TabIndex = 216;
			this.txtCashCancelNo.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Number;
			this.txtCashCancelNo.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// dtpCashCancelDate
			// 
			this.dtpCashCancelDate.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dtpCashCancelDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpCashCancelDate.Location = new System.Drawing.Point(107, 31);
			this.dtpCashCancelDate.Name = "dtpCashCancelDate";
			this.dtpCashCancelDate.Size = new System.Drawing.Size(92, 22);
			this.dtpCashCancelDate.TabIndex = 218;
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.BackColor = System.Drawing.Color.White;
			this.label22.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label22.Image = ((System.Drawing.Image)(resources.GetObject("label22.Image")));
			this.label22.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label22.Location = new System.Drawing.Point(4, 9);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(72, 12);
			this.label22.TabIndex = 215;
			this.label22.Text = "   승인번호";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.BackColor = System.Drawing.Color.White;
			this.label21.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label21.Image = ((System.Drawing.Image)(resources.GetObject("label21.Image")));
			this.label21.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label21.Location = new System.Drawing.Point(4, 37);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(72, 12);
			this.label21.TabIndex = 217;
			this.label21.Text = "   승인일자";
			// 
			// lblCashInfo
			// 
			this.lblCashInfo.BackColor = System.Drawing.Color.White;
			this.lblCashInfo.Location = new System.Drawing.Point(8, 178);
			this.lblCashInfo.Name = "lblCashInfo";
			this.lblCashInfo.Size = new System.Drawing.Size(293, 30);
			this.lblCashInfo.TabIndex = 215;
			this.lblCashInfo.Text = "※ 신분확인번호 : 주민번호, 휴대폰번호, 사업자번호, 현금영수증카드번호 중 입력하세요. ('-' 없이 입력)";
			// 
			// radCompany
			// 
			this.radCompany.AutoSize = true;
			this.radCompany.BackColor = System.Drawing.Color.White;
			this.radCompany.Location = new System.Drawing.Point(208, 12);
			this.radCompany.Name = "radCompany";
			this.radCompany.Size = new System.Drawing.Size(83, 16);
			this.radCompany.TabIndex = 214;
			this.radCompany.Text = "지출증빙용";
			this.radCompany.UseVisualStyleBackColor = false;
			// 
			// radUser
			// 
			this.radUser.AutoSize = true;
			this.radUser.BackColor = System.Drawing.Color.White;
			this.radUser.Checked = true;
			this.radUser.Location = new System.Drawing.Point(119, 12);
			this.radUser.Name = "radUser";
			this.radUser.Size = new System.Drawing.Size(83, 16);
			this.radUser.TabIndex = 213;
			this.radUser.TabStop = true;
			this.radUser.Text = "소득공제용";
			this.radUser.UseVisualStyleBackColor = false;
			// 
			// txtUserNo
			// 
			this.txtUserNo.AllowNegativeNumber = false;
			this.txtUserNo.BackColor = System.Drawing.SystemColors.Window;
			this.txtUserNo.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtUserNo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtUserNo.Location = new System.Drawing.Point(118, 33);
			this.txtUserNo.MaxLength = 2048;
			this.txtUserNo.Name = "txtUserNo";
			this.txtUserNo.Size = new System.Drawing.Size(173, 26);
			this.txtUserNo.TabIndex = 2;
			this.txtUserNo.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Number;
			this.txtUserNo.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.BackColor = System.Drawing.Color.White;
			this.label16.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label16.Image = ((System.Drawing.Image)(resources.GetObject("label16.Image")));
			this.label16.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label16.Location = new System.Drawing.Point(15, 94);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(72, 12);
			this.label16.TabIndex = 209;
			this.label16.Text = "   결제금액";
			// 
			// txtCashPrice
			// 
			this.txtCashPrice.AllowNegativeNumber = false;
			this.txtCashPrice.BackColor = System.Drawing.SystemColors.Window;
			this.txtCashPrice.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtCashPrice.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtCashPrice.ForeColor = System.Drawing.Color.Blue;
			this.txtCashPrice.Location = new System.Drawing.Point(118, 87);
			this.txtCashPrice.MaxLength = 20;
			this.txtCashPrice.Name = "txtCashPrice";
			this.txtCashPrice.Size = new System.Drawing.Size(92, 26);
			this.txtCashPrice.TabIndex = 208;
			this.txtCashPrice.Text = "0";
			this.txtCashPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtCashPrice.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Currency;
			this.txtCashPrice.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.BackColor = System.Drawing.Color.White;
			this.label18.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label18.Image = ((System.Drawing.Image)(resources.GetObject("label18.Image")));
			this.label18.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label18.Location = new System.Drawing.Point(15, 40);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(98, 12);
			this.label18.TabIndex = 205;
			this.label18.Text = "   신분확인번호";
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.BackColor = System.Drawing.Color.White;
			this.label19.Font = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.label19.Image = ((System.Drawing.Image)(resources.GetObject("label19.Image")));
			this.label19.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label19.Location = new System.Drawing.Point(15, 14);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(72, 12);
			this.label19.TabIndex = 203;
			this.label19.Text = "   인증종류";
			// 
			// pnlMsg
			// 
			this.pnlMsg.Controls.Add(this.label7);
			this.pnlMsg.Controls.Add(this.btnClose);
			this.pnlMsg.Controls.Add(this.txtRetMsg);
			this.pnlMsg.Location = new System.Drawing.Point(12, 251);
			this.pnlMsg.Name = "pnlMsg";
			this.pnlMsg.Size = new System.Drawing.Size(397, 145);
			this.pnlMsg.TabIndex = 217;
			// 
			// txtRetMsg
			// 
			this.txtRetMsg.AllowNegativeNumber = false;
			this.txtRetMsg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(238)))), ((int)(((byte)(251)))));
			this.txtRetMsg.FocusBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(200)))), ((int)(((byte)(200)))));
			this.txtRetMsg.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
			this.txtRetMsg.Location = new System.Drawing.Point(1, 18);
			this.txtRetMsg.MaxLength = 2048;
			this.txtRetMsg.Multiline = true;
			this.txtRetMsg.Name = "txtRetMsg";
			this.txtRetMsg.ReadOnly = true;
			this.txtRetMsg.Size = new System.Drawing.Size(394, 93);
			this.txtRetMsg.TabIndex = 214;
			this.txtRetMsg.TextBoxType = Torbebex.Sol.Common.WinForms.TextBoxType.Normal;
			this.txtRetMsg.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			// 
			// axPOS
			// 
			this.axPOS.Enabled = true;
			this.axPOS.Location = new System.Drawing.Point(612, 312);
			this.axPOS.Name = "axPOS";
			this.axPOS.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axPOS.OcxState")));
			this.axPOS.Size = new System.Drawing.Size(100, 24);
			this.axPOS.TabIndex = 165;
			this.axPOS.Visible = false;
			this.axPOS.OnReadMSR += new AxKSNetPOSLibLib._DKSNetPOSLibEvents_OnReadMSREventHandler(this.axPOS_OnReadMSR);
			// 
			// FrmRequestApproval
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
			this.ClientSize = new System.Drawing.Size(732, 408);
			this.Controls.Add(this.pnlMsg);
			this.Controls.Add(this.pnlCashRequest);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.pnlCardRequest);
			this.Controls.Add(this.axPOS);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmRequestApproval";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "신용카드 승인";
			this.pnlCardRequest.ResumeLayout(false);
			this.pnlCardRequest.PerformLayout();
			this.pnlCardCancel.ResumeLayout(false);
			this.pnlCardCancel.PerformLayout();
			this.pnlCashRequest.ResumeLayout(false);
			this.pnlCashRequest.PerformLayout();
			this.pnlCashCancel.ResumeLayout(false);
			this.pnlCashCancel.PerformLayout();
			this.pnlMsg.ResumeLayout(false);
			this.pnlMsg.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.axPOS)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
		
		#region properties
		/// <summary>
		/// Write-only. It must be set before the form loads, because `OnLoad` and `ResetControls`
		/// read `_msg` at once.
		/// </summary>
		public PayRequestMsg RequestMsg
		{
			set{this._msg = value;}
		}

		/// <summary>
		/// {ko}결과 메시지를 가져오거나 설정합니다.{/ko}
		/// </summary>
		public PayResponseMsg ResponseMsg
		{
			// The caller reads this after `ShowDialog`; only an approved reply leaves `IsSuccess`
			// true.
			get{return _res_msg;}
			set{_res_msg = value;}
		}

		/// <summary>
		/// {ko}요청 종류를 가져오거나 설정합니다.{/ko}
		/// </summary>
		public RequestType Type
		{
			// Set before showing the form. Card types use the left panel, and cash types use the
			// right panel.
			get{return _type;}
			set{_type = value;}
		}
        /// <summary>
        /// {ko}동시승인요청 인지 여부를 가져 오거나 설정합니다.{/ko}
        /// </summary>
        public bool IsRequestBoth
        {
            // Read only by `SendRequestCardMessage`, to decide whether to append to
            // `_msg.ReceiptMsgContent`.
            get { return _bRequestBoth; }
            set { _bRequestBoth = value; }
        }

		#endregion properties

		#region event handler

		/// <summary>
		/// 폼이 oepn 될때 발생하는 이벤트 처리함수
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// Width 424 fits one panel plus the OK button, which hides the cash panel's original
			// position at x 412.
			this.Width = 424;

			this.txtRetMsg.Text = "";
			// Runs before the type-specific branches. It loads the amount boxes from `_msg` and
			// sets `EntryMode` to "K", and the cancel fields are then filled after it.
			this.ResetControls();
			if(_type == RequestType.CARD_APPROVAL || _type == RequestType.CARD_CANCEL)
			{
				this.Text = "신용카드 승인";
				this.lblTitle.Text = "    신용카드";
				this.pnlCardRequest.Visible = true;
				this.pnlCashRequest.Visible = false;
				this.pnlCardRequest.Location = new Point(12, 30);
				if(_type == RequestType.CARD_CANCEL)
				{
					this.pnlCardCancel.Visible = true;
					// For a card cancel, `_msg.Reserved2` supplies the original approval number
					// and `Reserved3` the installment months.
					this.txtCancelNo.Text = _msg.Reserved2;
					this.txtMonthly.Text = _msg.Reserved3;
				}
				else
				{
					this.pnlCardCancel.Visible = false;
					this.txtMonthly.Text = "0";
				}
			}
			else 
			{
				this.Text = "현금영수증 승인";
				this.lblTitle.Text = "    현금영수증";
				this.pnlCashRequest.Visible = true;
				this.pnlCardRequest.Visible = false;
				this.pnlCashRequest.Location = new Point(12, 30);
				if(_type == RequestType.CASH_CANCEL)
				{
					this.pnlCashCancel.Visible = true;
					// For a cash cancel, `_msg.Reserved2` supplies the original approval number.
					this.txtCashCancelNo.Text = _msg.Reserved2;
				}
				else 
				{
					this.pnlCashCancel.Visible = false;
				}
			}

			// Cancel types use the taller layout: form 433 high, panels 215, and the cancel
			// sub-panel visible. Approval types shrink to 378 high and 162, and move the message
			// panel up to y 198.
			if(_type == RequestType.CASH_CANCEL || _type == RequestType.CARD_CANCEL)
			{
				this.Height = 433;
				this.pnlMsg.Location = new Point(12, 251);
				this.pnlCardRequest.Height = this.pnlCashRequest.Height = 215;
				this.btnOK.Height = 217;			
				this.Text += " 취소";
				this.lblTitle.Text += " 승인취소 정보";
				this.btnOK.ButtonText = "승인취소";
				this.lblCashInfo.Location = new Point(8, 178);

				// `PayDate` is copied into the matching date picker only when it is non-empty;
				// otherwise the picker keeps its default date.
				if(_type == RequestType.CARD_CANCEL && _msg.PayDate != "")
				{
					this.dtpCancelDate.Text = _msg.PayDate;
				}
				else if(_type == RequestType.CASH_CANCEL && _msg.PayDate != "")
				{
					this.dtpCashCancelDate.Text = _msg.PayDate;
				}			
			}
			else 
			{
				this.Height = 378;
				this.pnlMsg.Location = new Point(12, 198);
				this.pnlCardRequest.Height = this.pnlCashRequest.Height = 162;
				this.btnOK.Height = 164;
				this.lblTitle.Text += " 승인 정보";
				this.btnOK.ButtonText = "승 인";
				this.lblCashInfo.Location = new Point(8, 120);
			}
            //폼로드 이벤트 에서 KSNET COM 객체를 생성해주자.
            _ksnetAdsl = new  KSNETADSLLib.KSNETCOMADSLClass();
			// The COM object is created on every load, just before `base.OnLoad` raises `Load`.
			base.OnLoad(e);
		}

		/// <summary>
		/// 폼이 show될때 발생하는 이벤트 처리함수
		/// </summary>
		/// <param name="e"></param>
		protected override void OnShown(EventArgs e)
		{
			// The panel is focused before its first box so that the box inside the panel receives
			// the caret.
			if(_type == RequestType.CARD_APPROVAL || _type == RequestType.CARD_CANCEL)
			{
				this.pnlCardRequest.Focus();
				this.txtCardNo.Focus();
			}
			else 
			{
				this.pnlCashRequest.Focus();
				this.txtUserNo.Focus();
			}
			base.OnShown (e);
		}

		/// <summary>
		/// Stores the raw swipe in `_msg.CardNo` with `EntryMode` "S". Because `RequestPayForCard`
		/// builds `CardNo` from the text boxes only when it is empty, a swiped value is sent as
		/// read.
		/// </summary>
		private void axPOS_OnReadMSR(object sender, AxKSNetPOSLibLib._DKSNetPOSLibEvents_OnReadMSREvent e)
		{
			//Mag카드 리딩
			_msg.CardNo = e.data;
			//  EntryMode 셋팅
			//  M     IC Card                                                     
			//  C     EMV Fallback 인 경우 Contact 로 입력                        
			//  N     EMV Fallback 인 경우 NonContact 로 입력                     
			//  S     SWIPE(M/S)                                                 

			_msg.EntryMode = "S";

			switch(_type)
			{
				case RequestType.CARD_APPROVAL:
				case RequestType.CARD_CANCEL:
					// Data of 20 or more characters is split at '='. With 16 digits, '=', then
					// more characters, `txtCardNo` gets the 16 digits and `txtDate` the four
					// characters after '='. Shorter data goes into `txtCardNo` whole.
					if(e.data.Length >= 20)
					{
						int idx = e.data.IndexOf('=');
						this.txtCardNo.Text = e.data.Substring(0, idx);
						this.txtDate.Text = e.data.Substring(idx+1, 4);
					}
					else 
					{
						this.txtCardNo.Text = e.data;
					}
					break;
				case RequestType.CASH_APPROVAL:
				case RequestType.CASH_CANCEL:
					// Cash types put the whole swipe into the user number box, with no split.
					this.txtUserNo.Text = e.data;
					break;
			}
		}

		/// <summary>
		/// Does nothing for card types. For cash types it asks the sign pad for text input and puts
		/// the returned text in `txtUserNo`.
		/// </summary>
		private void btnPhone_Click(object sender, System.EventArgs e)
		{
			if(_type == RequestType.CARD_APPROVAL
				|| _type == RequestType.CARD_CANCEL)
			{
				return;
			}

			this.txtUserNo.Text = _ksnet.ShowSignPadDialog(InputType.INPUTTEXT, new string[]{"휴대폰번호 입력","","",""});
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			bool ret = false;
			// Stops silently when `_ksnet.PayCatSettings` reports false; no request is built.
			if(!_ksnet.PayCatSettings())
			{
				return;
			}

			switch(_type)
			{
				case RequestType.CARD_APPROVAL:
					ret = RequestPayForCard();
					break;
				case RequestType.CASH_APPROVAL:
					ret = RequestCashReceipt();
					break;
				case RequestType.CARD_CANCEL:
					ret = CancelPayForCard();											
					break;
				case RequestType.CASH_CANCEL:					
					ret = CancelCashReceipt();		
					break;
			}

			// The `Send*` methods already set `DialogResult` themselves. This sets OK again when
			// the chosen method returns true.
			if(ret)
			{
				this.DialogResult = DialogResult.OK;
			}
		}
		/// <summary>
		/// {ko}Overriding KeyDown{/ko}
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// F2
			if(e.KeyCode == Keys.F2)
			{
				// F2 and F3 call the click handlers with null `EventArgs`; neither handler reads
				// that argument.
				this.btnPhone_Click(this.btnPhone, null);
			}

			// F3
			if(e.KeyCode == Keys.F3)
			{
				this.btnOK_Click(this.btnOK, null);
			}
				// alt + c
			else if(e.Alt && e.KeyCode == Keys.C)
			{
				this.DialogResult = DialogResult.Cancel;
			}
			
			base.OnKeyDown (e);
		}

		/// <summary>
		/// 닫기 버튼 클릭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Any close with `DialogResult.Cancel` forces `IsSuccess` false. That covers the close
		/// button, Alt+C, and the rejection and error paths that set Cancel.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				if(this.DialogResult == DialogResult.Cancel)
				{
					_res_msg.IsSuccess = false;
				}
			}
			catch(Exception)
			{}
			
			base.OnClosing (e);
		}

		#endregion event handler
		
		#region common function

		/// <summary>
		/// 결제정보 초기화
		/// </summary>
		private void ResetControls()
		{
			// Runs on load and after every rejection or error. The card amount shown is
			// `CardPrice` + `CardVATPrice`, so 10000 + 1000 shows 11000. Setting `EntryMode` to
			// "K" undoes a previous swipe's "S".
			this._khCard.ResetControl();
			this.txtPrice.Value = this._msg.CardPrice + this._msg.CardVATPrice;
			this._khCash.ResetControl();

			this.radUser.Checked = true;
			this.txtCashPrice.Value = this._msg.CashPrice + this._msg.CashVATPrice;
			this._msg.EntryMode = "K";
		}

		/// <summary>
		/// Closes the port first, then reads the port number after the first three characters:
		/// "COM3" gives 3 and "COM12" gives 12. A null name or one shorter than 4 characters
		/// returns null, as does a negative `CheckPort` result. Otherwise logging goes to `Pay_Log`
		/// under the startup path, and the configured control is returned.
		/// </summary>
		public AxKSNetPOSLibLib.AxKSNetPOSLib PayCatSettings(SerialInfo settings)
		{
			this.axPOS.ClosePort();

			if(settings.com_port == null || settings.com_port.Length < 4)
			{
				return null;
			}
			short port = Convert.ToInt16(settings.com_port.Substring(3));

			if(this.axPOS.CheckPort(port, settings.baud_rate) < 0)
			{
				return null;
			}

			this.axPOS.SetConfig(Application.StartupPath + "\\Pay_Log\\", port, settings.baud_rate);
			return this.axPOS;
		}

		/// <summary>
		/// {ko}데이터 전송하기전네 셋팅 한다{/ko}
		/// </summary>
		/// <param name="ip"></param>
		/// <param name="port"></param>
		public void SetServerInfo(string ip, int port)
		{
			// Must be called before a request is sent; otherwise `SERVER_IP` stays empty.
			SERVER_IP = ip;
			SERVER_PORT = port;
		}

		/// <summary>
		/// {ko}신서 카드 결제요청{/ko}
		/// </summary>
		/// <returns></returns>
		public bool RequestPayForCard()
		{
			#region validation check
			// Each check in turn: card number at least 10 characters, expiry at least 4 (YYMM),
			// non-zero amount, and non-empty months. The first failure warns, focuses the box and
			// returns false before anything is sent.
			if(this.txtCardNo.Text.Length < 10)
			{
				MessageBox.Show("카드번호를 정확히 입력해 주세요.  ", "승인요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtCardNo.Focus();
				return false;
			}

			if(this.txtDate.Text.Length < 4)
			{
				MessageBox.Show("유효기간을 정확히 입력해 주세요.  ", "승인요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtDate.Focus();
				return false;
			}

			if(this.txtPrice.Value == 0)
			{
				MessageBox.Show("결제금액을 입력해 주세요.  ", "승인요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtPrice.Focus();
				return false;
			}

			if(this.txtMonthly.Text == "")
			{
				MessageBox.Show("할부개월을 입력해 주세요.  ", "승인요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtMonthly.Focus();
				return false;
			}
			#endregion validation check

			// Only a keyed card, with `CardNo` still empty, is built from the boxes: the number
			// without dashes, then "=", then YYMM.
			if (this._msg.CardNo == "") 
			{
				this._msg.CardNo = this.txtCardNo.Text.Replace("-", "") + "="
					+ this.txtDate.Text;
			}

			// The sign pad shows the amount from `_msg`, not from `txtPrice`. For example, 10000 +
			// 1000 is shown as "11,000" (N0 format). An empty signature aborts the request.
			this._msg.SignData = _ksnet.ShowSignPadDialog(InputType.SIGN, new string[]{"금액: " + (this._msg.CardPrice+this._msg.CardVATPrice).ToString("N0") + "원", "서명 부탁드립니다. ","",""});

			if(this._msg.SignData == string.Empty)
			{
				MessageBox.Show("싸인패드에 서명이 되지않았습니다. ", "승인요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if(this._msg.EntryMode == "")
			{
				this._msg.EntryMode = "K";
			}

			return this.SendRequestCardMessage(this._msg);
		}

		/// <summary>
		/// {ko}신서 카드 취소 요청{/ko}
		/// </summary>
		/// <returns></returns>
		public bool CancelPayForCard()
		{
			#region validation check
			// Same checks as approval, plus an original approval number of at least 8 characters.
			if(this.txtCardNo.Text.Length < 10)
			{
				MessageBox.Show("카드번호를 정확히 입력해 주세요.  ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtCardNo.Focus();
				return false;
			}

			if(this.txtDate.Text.Length < 4)
			{
				MessageBox.Show("유효기간을 정확히 입력해 주세요.  ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtDate.Focus();
				return false;
			}

			if(this.txtPrice.Value == 0)
			{
				MessageBox.Show("결제금액을 입력해 주세요.  ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtPrice.Focus();
				return false;
			}

			if(this.txtCancelNo.Text.Length < 8)
			{
				MessageBox.Show("승인번호를 정확히 입력해 주세요.  ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtCancelNo.Focus();
				return false;
			}
			
			#endregion validation check
			
			// Here `CardNo` is rebuilt when it is null as well as when it is empty.
			if (this._msg.CardNo == null || this._msg.CardNo == "") 
			{
				this._msg.CardNo = this.txtCardNo.Text.Replace("-", "") + "="
					+ this.txtDate.Text;
			}

			// The entry mode is the one the swipe ("S") or the reset ("K") left, keyed when none.
			if(this._msg.EntryMode == null || this._msg.EntryMode == "")
			{
				this._msg.EntryMode = "K";
			}

			// The signature is taken after the entry mode is settled; an empty result aborts the
			// cancel.
			this._msg.SignData = _ksnet.ShowSignPadDialog(InputType.SIGN, new string[]{"취소금액: " + (this._msg.CardPrice+this._msg.CardVATPrice).ToString("N0") + "원", "서명 부탁드립니다. ","",""});
			
			if(this._msg.SignData == string.Empty)
			{
				MessageBox.Show("싸인패드에 서명이 되지않았습니다. ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			
			return this.SendCancelCardMessage(this._msg);
		}

		/// <summary>
		/// {ko}현금영수증 승인요청{/ko}
		/// </summary>
		/// <returns></returns>
		public bool RequestCashReceipt()
		{
			#region validation check
			// Cash checks: user number of at least 10 characters and a non-zero amount.
			if(this.txtUserNo.Text.Length < 10)
			{
				MessageBox.Show("신분확인번호를 정확히 입력해 주세요.  ", "승인요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtUserNo.Focus();
				return false;
			}

			if(this.txtCashPrice.Value == 0)
			{
				MessageBox.Show("결제금액을 입력해 주세요.  ", "승인요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtCashPrice.Focus();
				return false;
			}
			#endregion validation check

			if(this._msg.EntryMode == null || this._msg.EntryMode == "")
			{
				this._msg.EntryMode = "K";
			}
			
			// `CardNo` is always overwritten with the user number minus dashes, even after a
			// swipe.
			this._msg.CardNo = this.txtUserNo.Text.Replace("-", "");

			return SendRequestCashMessage(_msg);
		}

		/// <summary>
		/// {ko}현금영수증 승인 취소{/ko}
		/// </summary>
		/// <returns></returns>
		public bool CancelCashReceipt()
		{
			#region validation check
			if(this.txtUserNo.Text.Length < 10)
			{
				MessageBox.Show("신분확인번호를 정확히 입력해 주세요.  ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtUserNo.Focus();
				return false;
			}

			if(this.txtCashPrice.Value == 0)
			{
				MessageBox.Show("결제금액을 입력해 주세요.  ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtCashPrice.Focus();
				return false;
			}

			// Also requires the original approval number to have at least 8 characters.
			if(this.txtCashCancelNo.Text.Length < 8)
			{
				MessageBox.Show("승인번호를 정확히 입력해 주세요.  ", "취소요청확인", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.txtCashCancelNo.Focus();
				return false;
			}
			
			#endregion validation check

			if(this._msg.EntryMode == null || this._msg.EntryMode == "")
			{
				this._msg.EntryMode = "K";
			}

			// As in the approval, the user number minus dashes replaces `CardNo`.
			this._msg.CardNo = this.txtUserNo.Text.Replace("-", "");

			return this.SendCancelCashMessage(_msg);
		}

		/// <summary>
		/// Sends a card approval and interprets the reply. The four-digit prefix is 227 plus the
		/// signature length: a 500-character signature gives "0727". Then come STX, "NA", `CATID`
		/// padded to at least 10 columns, and the business number without dashes, cut to 8 and
		/// padded to 8. `MsgNo` and `EntryMode` follow. With `{0,-10:10}`, a longer `CATID` is
		/// padded but not cut, because strings ignore the format part.
		/// </summary>
		public bool SendRequestCardMessage(PayRequestMsg msg)
		{
			string msgSend = "";		//송신전문.
			// 189 zero bytes until a reply arrives. With no reply, byte 31 is zero, never "O", so
			// the rejection branch runs.
			byte[] msgRead = new byte[189];		//수신전문.
			int result = 0;					//소켓연결상태.
			bool isSuccess = true;

			#region Pos로 카드사에 전문전송 및 응답 처리
			try
			{
				msgSend = string.Format("{0:0000}", 227 + msg.SignData.Length) + 
							(STX) + 
							"NA" +
							string.Format("{0,-10:10}", msg.CATID) +
							string.Format("{0,-8:8}", msg.BusinessNo.Replace("-", "").Length >= 8 ? msg.BusinessNo.Replace("-", "").Substring(0, 8) : msg.BusinessNo.Replace("-", "")) +
							msg.MsgNo +
							msg.EntryMode;
				// Pads `CardNo` to 37 characters with spaces: a 21-character value gets 16. This
				// changes the caller's object, because `msg` is `_msg`.
				if(msg.CardNo.Length < 37)
				{
					for(int i = msg.CardNo.Length; i <37; i++)
					{
						msg.CardNo += " ";
					}
				}
				// Months greater than 1 become two digits ("3" becomes "03"); 0 or 1 becomes "00".
				// The total is nine digits, so 11000 becomes "000011000", followed by nine zeros
				// and fixed literals.
				msgSend = msgSend +
							msg.CardNo +
							FS + (int.Parse(txtMonthly.Text) > 1 ? string.Format("{0:00}", int.Parse(txtMonthly.Text)) : "00") +
							string.Format("{0:000000000}", msg.CardPrice + msg.CardVATPrice) + 
							string.Format("{0:000000000}", 0) +
							"AA" +
							"0000000000000000" +
							"      ";
				// The VAT is added after "TAX:" as nine zero-padded digits.
				msgSend = msgSend + "TAX:" + string.Format("{0:000000000}", msg.CardVATPrice);
				msgSend = msgSend +
							"                                                                           "+
							"    " +
							"8300"	+
							"                "	+
							"  " +
							msg.SignData	+
							FS	+
							(ETX)	+
							(CR);
			
				// A result of 0 or less is treated as a failure below.
				result = _ksnetAdsl.RequestApproval(SERVER_IP, SERVER_PORT, 4, msgSend, msgSend.Length, 10);

				object obj = _ksnetAdsl.GetRpyMsg();
				if(obj != null)
				{
					// The reply string is encoded back to bytes so that the fixed offsets below
					// index bytes.
					msgRead = krEncode.GetBytes(obj.ToString());
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.Message);
				this.txtRetMsg.Text = "------ [카드승인 실패!!] ------\r\n" +ex.Message;
				MessageBox.Show(this.txtRetMsg.Text, "카드 승인 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				isSuccess = false;
			}

			// If the send threw, `result` is still 0, so this branch also runs and replaces the
			// exception text in `txtRetMsg`.
			if(result <= 0)
			{
				this.txtRetMsg.Text = "------ [카드 승인 실패!! "+ result + "] ------\r\n" + krEncode.GetString(msgRead, 0, Math.Min(msgRead.Length, 256));
				MessageBox.Show(this.txtRetMsg.Text, "카드 승인 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				isSuccess = false;
			}
			
			//  결과 메시지 설정
			try
			{
				// Byte 31 of the reply decides the outcome: "O" means approved. Anything else goes
				// to the rejection branch. So does any earlier failure, because isSuccess is already
				// false then.
				if(isSuccess && krEncode.GetString(msgRead, 31, 1) == ("O"))
				{

					// On approval, the approval number is 8 bytes at offset 74 and the card name
					// is 16 bytes at 42. The card number shown is the first 8 characters plus 8
					// asterisks.
					string sApprovalNo = krEncode.GetString(msgRead, 74, 8);
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.AppendLine("카드번호 : " + this.txtCardNo.Text.Substring(0, 8) + "********");
					sb.AppendLine("카 드 명 : " + krEncode.GetString(msgRead, 42, 16));
					// Months below 2 are shown as a lump-sum payment; otherwise the months are
					// shown.
					sb.AppendLine("할부개월 : " + ((int.Parse(this.txtMonthly.Text) < 2) ? "일시불": this.txtMonthly.Text + "개월"));
					sb.AppendLine("승인번호 : " + sApprovalNo);
					sb.AppendLine("결제금액 : " + this.txtPrice.Text);

					this.txtRetMsg.Text = "------ [카드 승인 성공!!] ------\r\n"+ sb.ToString();

					string sTitle = "              신용카드 결제정보               ";
					if(_bRequestBoth)
					{
						_msg.ReceiptMsgContent += sTitle + sb.ToString();
					}
					
					this._res_msg.IsSuccess = true;	
					this._res_msg.ApprovalNo	= sApprovalNo;
					this._res_msg.ApprovalInfo	= this.txtMonthly.Text;
					this._res_msg.CardNo		= this.txtCardNo.Text.Substring(0, 8) + "********"; 
					this._res_msg.CardName		= krEncode.GetString(msgRead, 42, 16);
					// The approved amount is parsed from the displayed price text, not taken from
					// `_msg`.
					this._res_msg.ApprovalPrice	= Convert.ToDecimal(this.txtPrice.Text);
					this._res_msg.MessageTitle	= sTitle;

					MessageBox.Show(this.txtRetMsg.Text, "카드 승인 성공", MessageBoxButtons.OK, MessageBoxIcon.Information);
					// Setting `DialogResult` on a modal form closes it once the click handler
					// returns.
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					// On rejection the card name is read at offset 82, the reason is two 16-byte
					// pieces at 42 and 58, and the code is 8 bytes at 74. Setting Cancel lets
					// `OnClosing` keep `IsSuccess` false.
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.AppendLine("카드번호 : " + this.txtCardNo.Text.Substring(0, 8) + "********");
					sb.AppendLine("카 드 명 : " + krEncode.GetString(msgRead, 82, 16));
					sb.AppendLine("거절사유 : " + krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16));
					sb.AppendLine("거절코드 : " + krEncode.GetString(msgRead, 74, 8));
					this.txtRetMsg.Text = "------ [카드 승인 거절!!] ------\r\n"+ sb.ToString();
					isSuccess = false;
					MessageBox.Show(this.txtRetMsg.Text, "카드 승인 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.ResetControls();
					this.pnlCardRequest.Focus();
					this.txtCardNo.Focus();
					this._res_msg.IsSuccess = false;
					this._res_msg.RejectionReason = krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16);
					this._res_msg.RejectionCode = krEncode.GetString(msgRead, 74, 8);
					this.DialogResult = DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				// Reached when parsing throws, for example when the reply is shorter than an
				// offset read above. It logs the whole reply and closes with Cancel.
				System.Diagnostics.Trace.TraceError("FrmRequestApproval::SendRequestCardMessage()-{0}-전문:{1}", ex.Message, krEncode.GetString(msgRead));
				isSuccess = false;
				this.ResetControls();
				this.pnlCardRequest.Focus();
				this.txtCardNo.Focus();
				this._res_msg.IsSuccess = false;
				this.DialogResult = DialogResult.Cancel;
			}	
			#endregion
			// true only when the send succeeded and the reply was approved. Every failure path
			// sets isSuccess to false.
			return isSuccess;
		}

		/// <summary>
		/// Cancel counterpart of `SendRequestCardMessage`. It uses the "NC" code and a prefix of
		/// 173 plus the signature length.
		/// </summary>
		public bool SendCancelCardMessage(PayRequestMsg msg)
		{
			string msgSend = "";		//송신전문.
			byte[] msgRead = new byte[189];		//수신전문.
			int result = 0;					//소켓연결상태.
			bool isSuccess = true;

			// Negative amounts are made positive in `_msg` itself before they are formatted:
			// -11000 is sent as 11000.
			msg.CardPrice = Math.Abs(msg.CardPrice);
			msg.CardVATPrice = Math.Abs(msg.CardVATPrice);

			#region Pos로 카드사에 전문전송 및 응답 처리
			try
			{
				msgSend = string.Format("{0:0000}", 173 + msg.SignData.Length) + 
							(STX) + 
							"NC" +
							string.Format("{0,-10:10}", msg.CATID) +
							string.Format("{0,-8:8}", msg.BusinessNo.Replace("-", "").Length >= 8 ? msg.BusinessNo.Replace("-", "").Substring(0, 8) : msg.BusinessNo.Replace("-", "")) +
							msg.MsgNo +
							msg.EntryMode;
				if(msg.CardNo.Length < 37)
				{
					for(int i = msg.CardNo.Length; i <37; i++)
					{
						msg.CardNo += " ";
					}
				}
				// After the fixed zeros, the original approval number is sent as 8 digits
				// ("1234567" becomes "01234567"). The original date follows as yyMMdd from the
				// picker.
				msgSend = msgSend +
							msg.CardNo +
							FS + (int.Parse(txtMonthly.Text) > 1 ? string.Format("{0:00}", int.Parse(txtMonthly.Text)) : "00") +
							string.Format("{0:000000000}", msg.CardPrice + msg.CardVATPrice) + 
							string.Format("{0:000000000}", 0) +
							"AA" +
							"0000000000000000" +
							string.Format("{0:00000000}", Convert.ToDecimal(txtCancelNo.Text)) +
							dtpCancelDate.Value.ToString("yyMMdd") +
							"                          "+
							"    " +
							"8300"	+
							"                "	+
							"  " +
							msg.SignData	+
							FS	+
							(ETX)	+
							(CR);
			
				result = _ksnetAdsl.RequestApproval(SERVER_IP, SERVER_PORT, 4, msgSend, msgSend.Length, 10);

				object obj = _ksnetAdsl.GetRpyMsg();
				if(obj != null)
				{
					msgRead = krEncode.GetBytes(obj.ToString());
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.Message);
				this.txtRetMsg.Text = "------ [카드 승인취소 실패!!] ------\r\n" +ex.Message;
				isSuccess = false;
			}

			// Only the text box is updated here; the dialog the user sees comes from the rejection
			// branch below.
			if(result <= 0)
			{
				this.txtRetMsg.Text = "------ [카드 승인취소 실패!! "+ result + "] ------\r\n" + krEncode.GetString(msgRead, 0, Math.Min(msgRead.Length, 256));
				isSuccess = false;
			}
			
			//  결과 메시지 설정
			try
			{
				if(isSuccess && krEncode.GetString(msgRead, 31, 1) == ("O"))
				{

					string sApprovalNo = krEncode.GetString(msgRead, 74, 8);
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.AppendLine("카드번호 : " + this.txtCardNo.Text.Substring(0, 8) + "********");
					sb.AppendLine("카 드 명 : " + krEncode.GetString(msgRead, 42, 16));
					sb.AppendLine("할부개월 : " + ((int.Parse(this.txtMonthly.Text) < 2) ? "일시불": this.txtMonthly.Text + "개월"));
					sb.AppendLine("승인번호 : " + sApprovalNo);
					sb.AppendLine("결제금액 : " + this.txtPrice.Text);
					// The success text also shows the original date and approval number that were
					// sent.
					sb.AppendLine("원거래일 : " + this.dtpCancelDate.Text + "(" + this.txtCancelNo.Text + ")");

					this.txtRetMsg.Text = "------ [카드 승인취소 성공!!] ------\r\n"+ sb.ToString();

					string sTitle = "              신용카드 취소정보               ";
					this._res_msg.IsSuccess = true;	
					this._res_msg.ApprovalNo	= sApprovalNo;
					this._res_msg.ApprovalInfo	= this.txtMonthly.Text;
					this._res_msg.CardNo		= this.txtCardNo.Text.Substring(0, 8) + "********"; 
					this._res_msg.CardName		= krEncode.GetString(msgRead, 42, 16);
					this._res_msg.ApprovalPrice	= Convert.ToDecimal(this.txtPrice.Text);
					// Stored as "date(number)", with the number trimmed.
					this._res_msg.ApprovalDate	= this.dtpCancelDate.Text + "(" + this.txtCancelNo.Text.Trim() + ")";
					this._res_msg.MessageTitle	= sTitle;

					MessageBox.Show(this.txtRetMsg.Text, "카드 승인취소 성공", MessageBoxButtons.OK, MessageBoxIcon.Information);
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.AppendLine("카드번호 : " + this.txtCardNo.Text.Substring(0, 8) + "********");
					sb.AppendLine("카 드 명 : " + krEncode.GetString(msgRead, 82, 16));
					sb.AppendLine("거절사유 : " + krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16));
					sb.AppendLine("거절코드 : " + krEncode.GetString(msgRead, 74, 8));
					this.txtRetMsg.Text = "------ [카드 승인취소 거절!!] ------\r\n"+ sb.ToString();
					isSuccess = false;
					MessageBox.Show(this.txtRetMsg.Text, "카드 승인취소 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.ResetControls();
					this.pnlCardRequest.Focus();
					this.txtCardNo.Focus();
					this._res_msg.IsSuccess = false;
					this._res_msg.RejectionReason = krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16);
					this._res_msg.RejectionCode = krEncode.GetString(msgRead, 74, 8);
					this.DialogResult = DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError("FrmRequestApproval::SendCancelCardMessage()-{0}-전문:{1}", ex.Message, krEncode.GetString(msgRead));
				isSuccess = false;
				this.ResetControls();
				this.pnlCardRequest.Focus();
				this.txtCardNo.Focus();
				this._res_msg.IsSuccess = false;
				this.DialogResult = DialogResult.Cancel;
			}	
			#endregion
			return isSuccess;
		}

		/// <summary>
		/// Sends a cash-receipt approval. The message has a fixed prefix "0250", STX, "bq", `CATID`
		/// and business number, `MsgNo`, "0" and `EntryMode`. Then come the user number padded to
		/// 37 and FS, then price, VAT, zero and total as nine-digit fields. A purpose flag follows:
		/// "1" when the business-expense button is checked, else "0". Spaces, FS, more spaces, ETX
		/// and CR end it.
		/// </summary>
		public bool SendRequestCashMessage(PayRequestMsg msg)
		{
			string msgSend = string.Empty;	//송신전문.
			// 454 zero bytes until a reply replaces them.
			byte[] msgRead = new byte[454];	//수신전문.
			int result = 0;					//소켓연결상태.
			bool isSuccess = true;

			#region Pos로 카드사에 전문전송 및 응답 처리
			try
			{
				msgSend = "0250" + 
							(STX) + 
							"bq" + 
							string.Format("{0,-10:10}", msg.CATID) +
							string.Format("{0,-8:8}", msg.BusinessNo.Replace("-", "").Length >= 8 ? msg.BusinessNo.Replace("-", "").Substring(0, 8) : msg.BusinessNo.Replace("-", "")) +
							msg.MsgNo +
							"0" +
							msg.EntryMode +
							string.Format("{0,-37:37}", msg.CardNo) +
							FS + 
							string.Format("{0:000000000}", msg.CashPrice) + 
							string.Format("{0:000000000}", msg.CashVATPrice) +
							string.Format("{0:000000000}", 0) + 
							string.Format("{0:000000000}", msg.CashPrice + msg.CashVATPrice) +
							(this.radCompany.Checked ? "1" : "0") +	
							"                                      "+
							FS +
							"                                                                                                         " +
							(ETX)	+
							(CR);
						
				// Cash requests pass 2 as the third argument, where card requests pass 4.
				result = _ksnetAdsl.RequestApproval(SERVER_IP, SERVER_PORT, 2, msgSend, msgSend.Length, 10);
			
				object obj = _ksnetAdsl.GetRpyMsg();
				if(obj != null)
				{
					msgRead = krEncode.GetBytes(obj.ToString());
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.Message);
				this.txtRetMsg.Text = "------ [현금영수증 승인 실패!!] ------\r\n" +ex.Message;
				isSuccess = false;
			}

			if(result <= 0)
			{
				this.txtRetMsg.Text = "------ [현금영수증 승인 실패!! "+ result + "] ------\r\n" + krEncode.GetString(msgRead, 0, Math.Min(msgRead.Length, 256));
				isSuccess = false;
			}
			
			//  결과 메시지 설정
			try
			{
				if(isSuccess && krEncode.GetString(msgRead, 31, 1) == ("O"))
				{

					// On approval the approval number is 9 bytes at offset 75. The two notice
					// lines are 20 bytes each at 84 and 104.
					string sApprovalNo = krEncode.GetString(msgRead, 75, 9);
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					// Masking keeps 8 characters when the number (without '=') is longer than 14,
					// else 6. The asterisk count comes from the unstripped box length, so an
					// 11-digit number shows 6 digits and 5 asterisks.
					string sUserNo = this.txtUserNo.Text.Replace("=", "");
					if(sUserNo.Length > 14) 
					{
						sUserNo = sUserNo.Substring(0, 8);
						for (int i = 8; i < this.txtUserNo.Text.Length; i++) 
						{
							sUserNo += "*";
						}
					} 
					else 
					{
						sUserNo = sUserNo.Substring(0, 6);
						for (int i = 6; i < this.txtUserNo.Text.Length; i++) 
						{
							sUserNo += "*";
						}
					}

					sb.AppendLine("확인번호 : " + sUserNo);
					sb.AppendLine("승인번호 : " + sApprovalNo);
					sb.AppendLine("결제금액 : " + this.txtCashPrice.Text);
					sb.AppendLine("* 국세청알림 : " + krEncode.GetString(msgRead, 84, 20));
					sb.AppendLine(krEncode.GetString(msgRead, 104, 20));

					this.txtRetMsg.Text = "------ [현금영수증 승인 성공!!] ------\r\n"+ sb.ToString();

					string sTitle = "";
					// The title follows the purpose radio button, matching the flag sent in the
					// request.
					if(radCompany.Checked) 	
					{
						sTitle = "             현금영수증(지출증빙)              ";
					} 
					else 
					{
						sTitle = "             현금영수증(소득공제)              ";
					}

					this._res_msg.IsSuccess = true;
					this._res_msg.ApprovalNo = sApprovalNo;
					// The masked user number is stored as `ApprovalInfo`.
					this._res_msg.ApprovalInfo = sUserNo;
					this._res_msg.ApprovalPrice = Convert.ToDecimal(this.txtCashPrice.Text);
					this._res_msg.Notice1 = "* 국세청알림 : " + krEncode.GetString(msgRead, 84, 20);
					this._res_msg.Notice2 = krEncode.GetString(msgRead, 104, 20);
					this._res_msg.MessageTitle = sTitle;

					MessageBox.Show(this.txtRetMsg.Text, "현금영수증 승인    성공", MessageBoxButtons.OK, MessageBoxIcon.Information);
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					// The rejection text shows the user number as typed, and reads the code as 8
					// bytes at offset 75.
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.AppendLine("확인번호 : " + this.txtUserNo.Text);
					sb.AppendLine("거절사유 : " + krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16));
					sb.AppendLine("거절코드 : " + krEncode.GetString(msgRead, 75, 8));
					this.txtRetMsg.Text = "------ [현금영수증 승인 거절!!] ------\r\n"+ sb.ToString();
					isSuccess = false;
					MessageBox.Show(this.txtRetMsg.Text, "현금영수증 승인 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.ResetControls();
					this.pnlCashRequest.Focus();
					this.txtUserNo.Focus();
					this._res_msg.IsSuccess = false;
					this._res_msg.RejectionReason = krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16);
					this._res_msg.RejectionCode = krEncode.GetString(msgRead, 75, 8);
					this.DialogResult = DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError("FrmRequestApproval::SendRequestCashMessage()-{0}-전문:{1}", ex.Message, krEncode.GetString(msgRead));
				isSuccess = false;
				this.ResetControls();
				this.pnlCashRequest.Focus();
				this.txtUserNo.Focus();
				this._res_msg.IsSuccess = false;
				this.DialogResult = DialogResult.Cancel;
			}
			#endregion
			return isSuccess;
		}

		/// <summary>
		/// Cash cancel. It uses the prefix "0273" and "bs". After the purpose flag come the
		/// original approval number as nine digits, 12 spaces and the original date as yyMMdd. The
		/// trailing block ends in "02".
		/// </summary>
		public bool SendCancelCashMessage(PayRequestMsg msg)
		{
			string msgSend = "";		//송신전문.
			byte[] msgRead = new byte[454];		//수신전문.
			int result = 0;					//소켓연결상태.
			bool isSuccess = true;

			// As in the card cancel, amounts are made positive in `_msg` before they are
			// formatted.
			msg.CashPrice = Math.Abs(msg.CashPrice);
			msg.CashVATPrice = Math.Abs(msg.CashVATPrice);

			#region Pos로 카드사에 전문전송 및 응답 처리
			try
			{
				msgSend = "0273" + 
							(STX) + 
							"bs" + 
							string.Format("{0,-10:10}", msg.CATID) +
							string.Format("{0,-8:8}", msg.BusinessNo.Replace("-", "").Length >= 8 ? msg.BusinessNo.Replace("-", "").Substring(0, 8) : msg.BusinessNo.Replace("-", "")) +
							msg.MsgNo +
							"0" +
							msg.EntryMode +
							string.Format("{0,-37:37}", msg.CardNo) +
							FS + 
							string.Format("{0:000000000}", msg.CashPrice) + 
							string.Format("{0:000000000}", msg.CashVATPrice) +
							string.Format("{0:000000000}", 0) + 
							string.Format("{0:000000000}", msg.CashPrice + msg.CashVATPrice) +
							(this.radCompany.Checked ? "1" : "0") +	
							string.Format("{0:000000000}",Convert.ToDecimal(txtCashCancelNo.Text)) +
							"            " +
							dtpCashCancelDate.Value.ToString("yyMMdd") +
							"                                      " +
							FS +
							"                                                                                                   02" +
							(ETX)	+
							(CR);


				result = _ksnetAdsl.RequestApproval(SERVER_IP, SERVER_PORT, 2, msgSend, msgSend.Length, 10);
			
				object obj = _ksnetAdsl.GetRpyMsg();
				if(obj != null)
				{
					msgRead = krEncode.GetBytes(obj.ToString());
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.Message);
				this.txtRetMsg.Text = "------ [현금영수증 승인취소 실패!!] ------\r\n" +ex.Message;
				isSuccess = false;
			}

			if(result <= 0)
			{
				this.txtRetMsg.Text = "------ [현금영수증 승인취소 실패!! "+ result + "] ------\r\n" + krEncode.GetString(msgRead, 0, Math.Min(msgRead.Length, 256));
				isSuccess = false;
			}
			
			//  결과 메시지 설정
			try
			{
				// Masking follows the same rule as in `SendRequestCashMessage`.
				if(isSuccess && krEncode.GetString(msgRead, 31, 1) == ("O"))
				{

					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					string sUserNo = this.txtUserNo.Text.Replace("=", "");
					if(sUserNo.Length > 14) 
					{
						sUserNo = sUserNo.Substring(0, 8);
						for (int i = 8; i < this.txtUserNo.Text.Length; i++) 
						{
							sUserNo += "*";
						}
					} 
					else 
					{
						sUserNo = sUserNo.Substring(0, 6);
						for (int i = 6; i < this.txtUserNo.Text.Length; i++) 
						{
							sUserNo += "*";
						}
					}



					// The approval number is 9 bytes at offset 75, as in the cash approval.
					string sApprovalNo = krEncode.GetString(msgRead, 75, 9);

					sb.AppendLine("확인번호 : " + sUserNo);
					sb.AppendLine("승인번호 : " + sApprovalNo);
					sb.AppendLine("결제금액 : " + this.txtCashPrice.Text);
					sb.AppendLine("원거래일 : " + this.dtpCashCancelDate.Text + "(" + this.txtCashCancelNo.Text + ")");

					sb.AppendLine("* 국세청알림 : " + krEncode.GetString(msgRead, 84, 20));
					sb.AppendLine(krEncode.GetString(msgRead, 104, 20));

					this.txtRetMsg.Text = "------ [현금영수증 승인취소 성공!!] ------\r\n"+ sb.ToString();

					string sTitle = "";
					if(radCompany.Checked) 	
					{
						sTitle = "           현금영수증(지출증빙) 취소           ";
					} 
					else 
					{
						sTitle = "           현금영수증(소득공제) 취소           ";
					}

					this._res_msg.IsSuccess = true;
					this._res_msg.ApprovalNo = sApprovalNo;
					this._res_msg.ApprovalInfo = sUserNo;
					this._res_msg.ApprovalPrice = Convert.ToDecimal(this.txtCashPrice.Text);
					this._res_msg.ApprovalDate = this.dtpCashCancelDate.Text + "(" + this.txtCashCancelNo.Text + ")";
					this._res_msg.Notice1 = "* 국세청알림 : " + krEncode.GetString(msgRead, 84, 20);
					this._res_msg.Notice2 = krEncode.GetString(msgRead, 104, 20);
					this._res_msg.MessageTitle = sTitle;

					MessageBox.Show(this.txtRetMsg.Text, "현금영수증 승인취소 성공", MessageBoxButtons.OK, MessageBoxIcon.Information);
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					sb.AppendLine("확인번호 : " + this.txtUserNo.Text);
					sb.AppendLine("거절사유 : " + krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16));
					sb.AppendLine("거절코드 : " + krEncode.GetString(msgRead, 75, 8));
					this.txtRetMsg.Text = "------ [현금영수증 승인취소 거절!!] ------\r\n"+ sb.ToString();
					isSuccess = false;
					MessageBox.Show(this.txtRetMsg.Text, "현금영수증 승인취소 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					this.ResetControls();
					this.pnlCashRequest.Focus();
					this.txtUserNo.Focus();
					this._res_msg.IsSuccess = false;
					this._res_msg.RejectionReason = krEncode.GetString(msgRead, 42, 16)+krEncode.GetString(msgRead, 58, 16);
					this._res_msg.RejectionCode = krEncode.GetString(msgRead, 75, 8);
					this.DialogResult = DialogResult.Cancel;
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError("FrmRequestApproval::SendCancelCashMessage()-{0}-전문:{1}", ex.Message, krEncode.GetString(msgRead));
				isSuccess = false;
				
				// Unlike the other three send methods, this one shows the current `txtRetMsg` text
				// in a warning box when parsing throws.
				MessageBox.Show(this.txtRetMsg.Text, "현금영수증 승인취소 실패", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.ResetControls();
				this.pnlCashRequest.Focus();
				this.txtUserNo.Focus();
				this._res_msg.IsSuccess = false;
				this.DialogResult = DialogResult.Cancel;
			}	
			#endregion
			// True only when the send worked and byte 31 of the reply was "O".
			return isSuccess;
		}

		#endregion
	}
}
