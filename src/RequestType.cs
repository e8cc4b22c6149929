namespace Torbebex.Sol.Pay
{
	/// <summary>
	/// The request FrmRequestApproval sends to the VAN.
	/// </summary>
	public enum RequestType
	{
		CARD_APPROVAL,
		CASH_APPROVAL,
		CARD_CANCEL,
		CASH_CANCEL
	}
}
