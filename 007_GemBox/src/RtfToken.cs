/*
 * Holds one RTF token, made of a kind, optional text and an optional integer parameter. The
 * constructor validates these once, and the setters are private, so they never change afterwards.
 * ToString turns the token back into RTF source text.
 */
using System;

sealed class RtfToken
{
	private RtfTokenType kind;
	private string argumentText;
	private int? numericArgument;

	public RtfToken(RtfTokenType keyword) : this(keyword, null, null) { }
	public RtfToken(RtfTokenType keyword, string value) : this(keyword, value, null) { }

	public RtfToken(RtfTokenType keyword, string value, int? parameter)
	{
		// Group delimiters, Eof and None carry no data, so any text or parameter throws; Text
		// tokens may carry text but never a parameter.
		if (keyword == RtfTokenType.GroupStart || keyword == RtfTokenType.GroupEnd || keyword == RtfTokenType.Eof || keyword == RtfTokenType.None)
		{
			if (value != null || parameter != null)
				throw new ArgumentException("Value and Parameter should be null", "value la parameter");
		}

		if (keyword == RtfTokenType.Text && parameter != null)
			throw new ArgumentException("Parameter should be null for Text Keywords", "parameter");

		SetKind(keyword);
		SetArgumentText(value);
		SetNumericArgument(parameter);
	}

	public static readonly RtfToken NoneToken = new RtfToken(RtfTokenType.None, null, null);

	public RtfTokenType GetKind() => kind;

	private void SetKind(RtfTokenType value)
	{
		kind = value;
	}

	public string GetArgumentText() => argumentText;

	private void SetArgumentText(string value)
	{
		argumentText = value;
	}

	public int? GetNumericArgument() => numericArgument;

	private void SetNumericArgument(int? value)
	{
		numericArgument = value;
	}

	public override string ToString()
	{
		switch (GetKind())
		{
			case RtfTokenType.GroupStart:
				return "{";
			case RtfTokenType.GroupEnd:
				return "}";
			case RtfTokenType.Separator:
				return ";";
			case RtfTokenType.ControlWord:
				// A control word with text "b" and parameter 0 becomes \b0; without a parameter it
				// becomes \b.
				return $@"\{GetArgumentText()}{(GetNumericArgument().HasValue ? (GetNumericArgument().Value.ToString(System.Globalization.CultureInfo.InvariantCulture)) : string.Empty)}";
			case RtfTokenType.IgnorableDestination:
				return $@"\*\{GetArgumentText()}{(GetNumericArgument().HasValue ? (GetNumericArgument().Value.ToString(System.Globalization.CultureInfo.InvariantCulture)) : string.Empty)}";
			case RtfTokenType.ControlSymbol:
				// The text is ignored here, and the parameter is written as two lowercase hex
				// digits, so 233 becomes \'e9.
				return $@"\'{(GetNumericArgument().HasValue ? (GetNumericArgument().Value.ToString("x2", System.Globalization.CultureInfo.InvariantCulture)) : string.Empty)}";
			case RtfTokenType.Text:
				return GetArgumentText();
			// None, Eof and any other kind produce an empty string.
			default:
				return string.Empty;
		}
	}
}
