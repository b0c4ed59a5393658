/*
 * RGB wraps a Color and yields an HSV, and HSV holds three ints and turns them back into an opaque
 * Color. Both directions round to whole numbers, so a colour sent through both can come back a few
 * units off.
 */
using System;
using System.Drawing;

namespace SkinBuilder
{
	/// <summary>
	/// Converts colours between RGB and HSV, every HSV component on a 0-255 scale.
	/// </summary>
	class ColorHandler
	{
		public struct RGB
		{
			private Color color;

			public RGB(Color color)
			{
				this.color = color;
			}

			public HSV ToHSV()
			{
				// Value is the largest channel and saturation is the spread relative to it; alpha
				// is never read.
				int max = Math.Max(color.R, Math.Max(color.G, color.B));
				int min = Math.Min(color.R, Math.Min(color.G, color.B));
				int delta = max - min;
				double degrees = 0;

				if(delta != 0)
				{
					if(max == color.R)
						degrees = 60.0 * (color.G - color.B) / delta;
					else if(max == color.G)
						degrees = 60.0 * (2 + (double)(color.B - color.R) / delta);
					else
						degrees = 60.0 * (4 + (double)(color.R - color.G) / delta);
					// After this step the degrees lie in [0, 360) and are then scaled by 255/360,
					// so pure green's 120 degrees becomes 85.
					if(degrees < 0)
						degrees += 360;
				}

				return new HSV((int)Math.Round(degrees * 255 / 360),
								max == 0 ? 0 : (int)Math.Round(255.0 * delta / max),
								max);
			}
		}

		public struct HSV
		{
			public int Hue;
			public int Saturation;
			public int value;

			public HSV(int hue, int saturation, int value)
			{
				Hue = hue;
				Saturation = saturation;
				this.value = value;
			}

			public Color ToColor()
			{
				double s = Saturation / 255.0;
				double v = value / 255.0;
				// Hue 255 is a full turn, the same as 0.
				double sector = Hue * 6 / 255.0;
				double f = sector - Math.Floor(sector);
				// For Hue 0..255, i picks one of six sectors of the wheel and f is the position
				// within it. For example, Hue 170 gives sector 4.0, so with s = 1 case 4 yields
				// pure blue.
				int i = (int)Math.Floor(sector) % 6;
				double p = v * (1 - s);
				double q = v * (1 - s * f);
				double t = v * (1 - s * (1 - f));
				double r, g, b;

				switch(i)
				{
					case 0: r = v; g = t; b = p; break;
					case 1: r = q; g = v; b = p; break;
					case 2: r = p; g = v; b = t; break;
					case 3: r = p; g = q; b = v; break;
					case 4: r = t; g = p; b = v; break;
					default: r = v; g = p; b = q; break;
				}

				return Color.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
			}
		}
	}
}
