/// <summary>The Rendering Intent specifies how out-of-gamut colors are to be treated and how white point is to be handled when mapping between the color spaces, e.g. from an image in RGB color space to a page with CMYK color space.</summary>
internal enum RenderingIntent : byte
{
	/// <summary>A rendering intent that preserves the relationship of colors among each other to maintain the color appearance when there are no available colors that can be rendered. May shift all colors.</summary>
	Perceptual,
	/// <summary>A rendering intent that ensures accurate color reproduction of solid colors and might change the hue of colors when a color fails within the output gamut..</summary>
	RelativeColorimetric,
	/// <summary>A rendering intent that ensures bright, saturated colors, at the expense of shifting all colors.</summary>
	Saturation,
	/// <summary>A rendering intent that preserves the natural paper's tinge of output and might change the hue of colors when a color fails within the output gamut.</summary>
	AbsoluteColorimetric
}
