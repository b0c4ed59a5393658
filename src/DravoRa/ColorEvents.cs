using System.Windows.Forms;

namespace DravoRa
{
	///<summary>ColorChangedEventHandler declares the public Event code
	///	used to notify handlers that a new color has been selected.</summary>
	public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);
}
