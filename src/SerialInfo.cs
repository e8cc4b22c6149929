namespace Torbebex.Sol.Pay
{
	/// <summary>
	/// The serial port of the card reader with its sign pad.
	/// </summary>
	public class SerialInfo
	{
		/// <summary>
		/// The port name, such as "COM3".
		/// </summary>
		public string com_port;

		/// <summary>
		/// The baud rate, such as 9600.
		/// </summary>
		public int baud_rate;
	}
}
