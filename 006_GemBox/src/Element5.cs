/*
 * Abstract base that holds either one BorderSide with no colours, or three sides, each paired with
 * the ColorValue3 at the same index. The index constants name those slots, and SingleIndex and
 * FirstIndex are both 0. The Create overloads pass construction to gld.bjpd and ftb.beeu.
 */
using System;

internal abstract class Element5
{
	protected internal static readonly string NewLine = Environment.NewLine;
	protected internal static readonly int SingleIndex = 0;
	protected internal static readonly int FirstIndex = 0;
	protected internal static readonly int SecondIndex = 1;
	protected internal static readonly int ThirdIndex = 2;

	public BorderSide[] Sides;
	public ColorValue3[] Colors;

	public abstract int Kind();

	protected internal Element5(BorderSide side)
	{
		this.Sides = new BorderSide[1];
		// In the single-side form Colors stays null, so readers must check it before indexing.
		this.Colors = null;
		this.Sides[SingleIndex] = side;
	}

	protected internal Element5(BorderSide first, BorderSide second, BorderSide third, ColorValue3 firstColor, ColorValue3 secondColor, ColorValue3 thirdColor)
	{
		this.Sides = new BorderSide[3];
		this.Colors = new ColorValue3[3];
		this.Sides[FirstIndex] = first;
		this.Sides[SecondIndex] = second;
		this.Sides[ThirdIndex] = third;
		this.Colors[FirstIndex] = firstColor;
		this.Colors[SecondIndex] = secondColor;
		this.Colors[ThirdIndex] = thirdColor;
	}

	public static Element5 Create(BorderSide first, BorderSide second, BorderSide third, ColorValue3 firstColor, ColorValue3 secondColor, ColorValue3 thirdColor)
	{
		return gld.bjpd(first, second, third, firstColor, secondColor, thirdColor);
	}

	public static Element5 Create(BorderSide side)
	{
		return ftb.beeu(side);
	}
}
