/*
 * Wraps a PdfName made from a name, a MarkAction or a string, and compares by that name. A wrapper
 * with no name, such as default(TextWrapper), acts as the name for MarkAction.Span, so it equals
 * one built from MarkAction.Span. ToString, equality and hashing all go through Unwrap and
 * therefore agree.
 */
using System;
using System.Diagnostics;

internal struct TextWrapper : IEquatable<TextWrapper> {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfName m_name;

	internal TextWrapper(PdfName a) {
		m_name = a;
	}

	public TextWrapper(MarkAction a)
		: this(ColorConverter.aroc<MarkAction>(a)) {
	}

	public TextWrapper(string a)
		: this(PdfName.buvo(a)) {
	}

	internal PdfName Unwrap() => m_name ?? ColorConverter.aroc<MarkAction>(MarkAction.Span);

	public override string ToString() => Unwrap().ToString();

	public bool Equals(TextWrapper other) => Unwrap().Equals(other.Unwrap());

	public override bool Equals(object obj) {
		if (obj is TextWrapper) {
			TextWrapper other = (TextWrapper)obj;
			return Equals(other);
		}
		return false;
	}

	public override int GetHashCode() => Unwrap().GetHashCode();

	public static bool operator ==(TextWrapper a, TextWrapper b) => a.Equals(b);

	public static bool operator !=(TextWrapper a, TextWrapper b) => !(a == b);
}
