namespace DravoRa
{
	/// <summary>
	/// Each comment repeats the member's fixed numeric value, so values must not be renumbered.
	/// </summary>
	public enum ColorSortOrder
	{
		Name = 0,			// sort by color name; 0
		Brightness = 1,			// sort by color brightness; 1
		Hue = 2,			// sort by hue; 2
		Saturation = 3,			// sort by saturation; 3
		Distance = 4,			// sort by distance in color space; 4
		Unsorted = 5,			// do not sort; 5
	}

	public enum ColorSet
	{
		System = 0,			// System colors; 0
		Web = 1,			// web colors; 1
		Custom = 2,			// custom colors; 2
	}

	/// <summary>
	/// Note the order: blue is 1 and green is 2.
	/// </summary>
	public enum ZAxis
	{
		red = 0,			// red direction; 0
		blue = 1,			// blue direction; 1
		green = 2,			// green direction; 2
	}
}
