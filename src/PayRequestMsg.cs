namespace Torbebex.Sol.Pay
{
	/// <summary>
	/// What the caller asks FrmRequestApproval to send.
	/// </summary>
	public class PayRequestMsg
	{
		private string _catId = "";
		private string _businessNo = "";
		private string _msgNo = "";
		private string _entryMode = "";
		private string _cardNo = "";
		private string _signData = "";
		private string _reserved2 = "";
		private string _reserved3 = "";
		private string _payDate = "";
		private string _receiptMsgContent = "";
		private decimal _cardPrice;
		private decimal _cardVATPrice;
		private decimal _cashPrice;
		private decimal _cashVATPrice;

		#region properties

		/// <summary>
		/// The terminal (CAT) ID, 10 characters.
		/// </summary>
		public string CATID
		{
			get{return this._catId;}
			set{this._catId = value;}
		}

		/// <summary>
		/// The merchant's business number; hyphens are dropped when sent.
		/// </summary>
		public string BusinessNo
		{
			get{return this._businessNo;}
			set{this._businessNo = value;}
		}

		/// <summary>
		/// The message number, 6 characters.
		/// </summary>
		public string MsgNo
		{
			get{return this._msgNo;}
			set{this._msgNo = value;}
		}

		/// <summary>
		/// How the card was entered: "K" keyed, "S" swiped.
		/// </summary>
		public string EntryMode
		{
			get{return this._entryMode;}
			set{this._entryMode = value;}
		}

		/// <summary>
		/// The card data ("number=YYMM" or the swipe) or, for cash receipts, the identity number.
		/// </summary>
		public string CardNo
		{
			get{return this._cardNo;}
			set{this._cardNo = value;}
		}

		/// <summary>
		/// The signature the sign pad gave.
		/// </summary>
		public string SignData
		{
			get{return this._signData;}
			set{this._signData = value;}
		}

		/// <summary>
		/// For a cancellation, the original approval number.
		/// </summary>
		public string Reserved2
		{
			get{return this._reserved2;}
			set{this._reserved2 = value;}
		}

		/// <summary>
		/// For a card cancellation, the original installment months.
		/// </summary>
		public string Reserved3
		{
			get{return this._reserved3;}
			set{this._reserved3 = value;}
		}

		/// <summary>
		/// For a cancellation, the original approval date as a short date.
		/// </summary>
		public string PayDate
		{
			get{return this._payDate;}
			set{this._payDate = value;}
		}

		/// <summary>
		/// For a combined request, the receipt text the card approval appends to.
		/// </summary>
		public string ReceiptMsgContent
		{
			get{return this._receiptMsgContent;}
			set{this._receiptMsgContent = value;}
		}

		/// <summary>
		/// The card price without VAT.
		/// </summary>
		public decimal CardPrice
		{
			get{return this._cardPrice;}
			set{this._cardPrice = value;}
		}

		/// <summary>
		/// The card VAT.
		/// </summary>
		public decimal CardVATPrice
		{
			get{return this._cardVATPrice;}
			set{this._cardVATPrice = value;}
		}

		/// <summary>
		/// The cash price without VAT.
		/// </summary>
		public decimal CashPrice
		{
			get{return this._cashPrice;}
			set{this._cashPrice = value;}
		}

		/// <summary>
		/// The cash VAT.
		/// </summary>
		public decimal CashVATPrice
		{
			get{return this._cashVATPrice;}
			set{this._cashVATPrice = value;}
		}

		#endregion properties
	}
}
