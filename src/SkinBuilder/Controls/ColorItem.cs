/*
 * A record that pairs a display name with a color value.
 */
using System.Drawing;

namespace SkinBuilder.Controls
{
  public struct ColorItem
  {
    public string name;
    public Color color;
  };

}
