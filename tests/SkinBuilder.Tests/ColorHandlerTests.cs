/*
 * Checks ColorHandler both ways against colours whose HSV values are exact, and checks that other
 * colours come back from HSV to RGB within rounding.
 */
using System;
using System.Drawing;
using Xunit;

namespace SkinBuilder.Tests
{
    public class ColorHandlerTests
    {
        [Theory]
        [InlineData(255, 0, 0, 0, 255, 255)]
        [InlineData(0, 255, 0, 85, 255, 255)]
        [InlineData(0, 0, 255, 170, 255, 255)]
        [InlineData(255, 255, 255, 0, 0, 255)]
        [InlineData(128, 128, 128, 0, 0, 128)]
        [InlineData(0, 0, 0, 0, 0, 0)]
        public void PureColoursConvertBothWays(int r, int g, int b, int hue, int saturation, int value)
        {
            ColorHandler.HSV hsv = new ColorHandler.RGB(Color.FromArgb(r, g, b)).ToHSV();

            // Grey 128 gives saturation 0 and a value equal to its channel; black gives saturation
            // 0 rather than dividing by zero.
            Assert.Equal(new[] { hue, saturation, value }, new[] { hsv.Hue, hsv.Saturation, hsv.value });
            Assert.Equal(Color.FromArgb(r, g, b), new ColorHandler.HSV(hue, saturation, value).ToColor());
        }

        [Fact]
        public void ColourReturnsThroughHSVWithinRounding()
        {
            foreach (Color c in new[] { Color.FromArgb(16, 24, 64), Color.FromArgb(255, 160, 0), Color.FromArgb(200, 30, 120), Color.FromArgb(40, 200, 90), Color.FromArgb(255, 0, 1) })
            {
                Color back = new ColorHandler.RGB(c).ToHSV().ToColor();
                // Hue is kept in 256 steps for the whole wheel, so a channel may drift; 3 is the
                // drift allowed per channel.
                Assert.InRange(Math.Abs(back.R - c.R), 0, 3);
                Assert.InRange(Math.Abs(back.G - c.G), 0, 3);
                Assert.InRange(Math.Abs(back.B - c.B), 0, 3);
            }
        }
    }
}
