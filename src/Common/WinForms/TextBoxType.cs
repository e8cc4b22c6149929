namespace Torbebex.Sol.Common.WinForms
{
	/// <summary>
	/// What a TextBoxEx takes.
	/// </summary>
	public enum TextBoxType
	{
		Normal,
		Number,
		Currency
	}
}
