/*
 * A text element for ICC tags, holding a non-null string. Two instances are equal when the base
 * comparison agrees and the strings match ordinally. The hash combines the tag type and the text.
 */
using System;
using System.Diagnostics;

internal sealed class TextContent : ElementBase, IEquatable<TextContent>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string text;

	public TextContent(string text) : this(text, CurveKind.Unknown)
	{
	}

	public TextContent(string text, CurveKind kind) : base(IccTagType.Text, kind)
	{
		this.text = text ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898406431));
	}

	public string Text() => text;

	public override bool Equals(ElementBase other) => other is TextContent content && Equals(content);

	public bool Equals(TextContent other)
	{
		if (other == null)
			return false;

		if (ReferenceEquals(this, other))
			return true;

		// The base check runs first, then the text is compared with string.Equals, which is
		// ordinal and case-sensitive.
		return base.Equals(other) && string.Equals(Text(), other.Text());
	}

	public override bool Equals(object obj) => obj is TextContent content && Equals(content);

	public override int GetHashCode() => HashCode.Combine(GetTagType(), Text());
}
