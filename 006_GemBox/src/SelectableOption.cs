/*
 * Holds a kind restricted to a fixed list of allowed values and an unchecked title, and sends each
 * visitor overload to its own method on the visitor, passing this option.
 */
using System;

internal abstract partial class SelectableOption : OptionBase
{
	protected SelectableOption() { }

	static SelectableOption()
	{
		validTypes = new string[] { string.Empty, "footnoteRef", "endnoteRef", "separator", "continuationSeparator" };
	}

	private static bool IsValidType(string type)
	{
		// Array.IndexOf compares with string equality, so matching is exact and case-sensitive;
		// null matches no entry.
		return Array.IndexOf(validTypes, type) >= 0;
	}

	#region Kind

	public string GetKind()
	{
		return kind;
	}

	public void SetKind(string value)
	{
		// A rejected value, including null or different casing, throws and leaves the current kind
		// unchanged.
		if(IsValidType(value))
			kind = value;
		else
			throw new ArgumentException(string.Format(ExceptionStrings.AttributeNotValid, value));
	}

	#endregion

	#region Title

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		// Unlike kind, the title is stored with no validation.
		title = value;
	}

	#endregion

	#region Visitors

	public sealed override IVisitor.VisitResult Accept(IVisitor visitor)
	{
		return visitor.ambj(this);
	}

	public sealed override void Accept(IVisitor visitor, VisitContext context)
	{
		visitor.ambh(context, this);
	}

	public sealed override double Accept2(IVisitor visitor)
	{
		return visitor.ambk(this);
	}

	public sealed override bool Accept(IFilterVisitor visitor)
	{
		return visitor.psw(this);
	}

	#endregion
}
