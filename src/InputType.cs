namespace Torbebex.Sol.Pay
{
	/// <summary>
	/// What the sign pad asks the customer for: a signature, or a typed entry such as an
	/// identity number.
	/// </summary>
	public enum InputType
	{
		SIGN,
		INPUTTEXT
	}
}
