namespace Torbebex.Sol.Pay
{
	/// <summary>
	/// What FrmRequestApproval hands back in ResponseMsg.
	/// </summary>
	public class PayResponseMsg
	{
		private bool _isSuccess;
		private string _approvalNo = "";
		private string _approvalInfo = "";
		private string _cardNo = "";
		private string _cardName = "";
		private string _approvalDate = "";
		private string _messageTitle = "";
		private string _rejectionReason = "";
		private string _rejectionCode = "";
		private string _notice1 = "";
		private string _notice2 = "";
		private decimal _approvalPrice;

		#region properties

		/// <summary>
		/// Whether the approval or cancellation succeeded.
		/// </summary>
		public bool IsSuccess
		{
			get{return this._isSuccess;}
			set{this._isSuccess = value;}
		}

		/// <summary>
		/// The approval number the VAN gave.
		/// </summary>
		public string ApprovalNo
		{
			get{return this._approvalNo;}
			set{this._approvalNo = value;}
		}

		/// <summary>
		/// Installment months for cards, the masked identity number for cash receipts.
		/// </summary>
		public string ApprovalInfo
		{
			get{return this._approvalInfo;}
			set{this._approvalInfo = value;}
		}

		/// <summary>
		/// The masked card number.
		/// </summary>
		public string CardNo
		{
			get{return this._cardNo;}
			set{this._cardNo = value;}
		}

		/// <summary>
		/// The card name the VAN gave.
		/// </summary>
		public string CardName
		{
			get{return this._cardName;}
			set{this._cardName = value;}
		}

		/// <summary>
		/// For a cancellation, the original date and approval number.
		/// </summary>
		public string ApprovalDate
		{
			get{return this._approvalDate;}
			set{this._approvalDate = value;}
		}

		/// <summary>
		/// The receipt title.
		/// </summary>
		public string MessageTitle
		{
			get{return this._messageTitle;}
			set{this._messageTitle = value;}
		}

		/// <summary>
		/// Why the VAN rejected the request.
		/// </summary>
		public string RejectionReason
		{
			get{return this._rejectionReason;}
			set{this._rejectionReason = value;}
		}

		/// <summary>
		/// The VAN's rejection code.
		/// </summary>
		public string RejectionCode
		{
			get{return this._rejectionCode;}
			set{this._rejectionCode = value;}
		}

		/// <summary>
		/// The first notice line of a cash receipt.
		/// </summary>
		public string Notice1
		{
			get{return this._notice1;}
			set{this._notice1 = value;}
		}

		/// <summary>
		/// The second notice line of a cash receipt.
		/// </summary>
		public string Notice2
		{
			get{return this._notice2;}
			set{this._notice2 = value;}
		}

		/// <summary>
		/// The approved amount.
		/// </summary>
		public decimal ApprovalPrice
		{
			get{return this._approvalPrice;}
			set{this._approvalPrice = value;}
		}

		#endregion properties
	}
}
