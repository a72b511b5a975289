/*
 * Holds one border's width, style, color and the set of sides it applies to, and builds these from
 * a space-separated text value. Parse returns a default spec when the value equals one resource
 * string or does not split into exactly three tokens. Otherwise it reads width, style and color,
 * in that order, from the three tokens.
 */
using System;
using GemBox.Document;

/// <summary>Represents a border when the multiple values are set.</summary>
internal sealed class BorderSpec
{
	private BorderStyle style;

	private MultipleBorderTypes multipleTypes;

	private double width;

	/// <summary>
	/// Starts as White, so specs returned by Parse's early exits report White with zero width.
	/// </summary>
	private Color color = Color.White;

	/// <summary>Gets the color.</summary>
	public Color GetColor()
	{
		return color;
	}

	public void SetColor(Color a)
	{
		color = a;
	}

	/// <summary>Gets the style.</summary>
	public BorderStyle GetStyle()
		=> style;

	public void SetStyle(BorderStyle a)
		=> style = a;

	/// <summary>Gets the types.</summary>
	public MultipleBorderTypes GetMultipleTypes()
		=> multipleTypes;

	public void SetMultipleTypes(MultipleBorderTypes a)
		=> multipleTypes = a;

	/// <summary>Gets the width.</summary>
	public double GetWidth()
		=> width;

	public void SetWidth(double a)
		=> width = a;

	public static BorderSpec Parse(string value, MultipleBorderTypes types)
	{
		if (value == ResourceStrings.GetString(-1865193199))
			return new BorderSpec();

		var parts = value.Split(new char[] { ' ' });
		// Splitting on single spaces means a doubled space adds an empty token, so such a value
		// gets a default spec.
		if (parts.Length != 3)
			return new BorderSpec();

		var result = new BorderSpec();
		result.SetWidth(DocumentConverters.ParseMeasure(parts[0]));
		result.SetStyle(DocumentConverters.ParseBorderStyle(parts[1]));
		// Color.cjob is used whenever ParseColor returns null.
		result.SetColor(DocumentConverters.ParseColor(parts[2], null) ?? Color.cjob);
		// Only the three-token path stores the types; both early returns leave them at their
		// default.
		result.SetMultipleTypes(types);
		return result;
	}
}
