using System;
using System.Drawing;
using System.Windows.Forms;

namespace DravoRa
{
	///<summary>ColorChangedEventHandler declares the public Event code
	///	used to notify handlers that a new color has been selected.</summary>
	public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);

	///<summary>The arguments of a ColorChangedEventHandler event: the newly selected color.</summary>
	public class ColorChangedEventArgs : EventArgs
	{
		private Color color;

		public ColorChangedEventArgs(Color color)
		{
			this.color = color;
		}

		public Color Color
		{
			get { return color; }
		}
	}
}
