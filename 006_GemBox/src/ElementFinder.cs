/*
 * Finds the character-style value that applies to a given element. Find rents a finder through
 * Create, either from ObjectPool or freshly built, and gives it the target element and a selector
 * over TextStyle. It sets the document, lets the element accept the finder and calls Finish. It
 * reads GetValue and HasValue before handing the finder back with ReturnToPool. Each inline Visit
 * records the element in _foundElement and resolves its style source through
 * TryResolveCharacterStyle.
 */
using System;
using GemBox.Document;

internal sealed class ElementFinder<T0> : StylePropertyVisitor<ElementFinder<T0>, T0>
{
	private Element? _field;

	public ElementFinder(Func<TextStyle, T0> f, Element e) : base(f)
	{
		this._field = e;
	}

	protected override bool Visit(Field e)
	{
		// Reference comparison: only the target field resolves its own style here, and every other
		// field is passed to the base visitor.
		if (this._field == e)
		{
			this._foundElement = e;
			return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
		}
		else
		{
			return base.Visit(e);
		}
	}

	protected override bool Visit(Run e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	protected override bool Visit(SpecialCharacter e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	protected override bool Visit(AlignmentTab e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	/// <summary>
	/// Editable range markers record nothing and resolve nothing.
	/// </summary>
	protected override bool Visit(EditableRangeStart e)
	{
		return true;
	}

	protected override bool Visit(EditableRangeEnd e)
	{
		return true;
	}

	protected override bool Visit(Note e)
	{
		this._foundElement = e;
		// The note is recorded in any case, but its style is resolved only when the target itself
		// is a note; otherwise false is returned. The null-forgiving access relies on _field
		// having been set by the constructor or Reset(f, e).
		if (this._field!.ElementType != ElementType.Note)
			return false;

		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	protected override bool Visit(Picture e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	protected override bool Visit(TextBox e)
	{
		// When an element was already recorded, the text box's own text style is resolved and
		// false is returned whatever that yields.
		if (this._foundElement != null)
		{
			this.TryResolveCharacterStyle(e.GetTextStyle());
			return false;
		}
		else
		{
			this._foundElement = e;
			return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
		}
	}

	protected override bool Visit(Chart e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	protected override bool Visit(GemBox.Document.Drawing.Shape e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	protected override bool Visit(OleObject e)
	{
		this._foundElement = e;
		// An OLE object without a drawing element returns true without resolving anything.
		return e.GetDrawingElement() == null || this.TryResolveCharacterStyle(AsStyleSource<GemBox.Document.Drawing.DrawingElement>(e.GetDrawingElement()).GetNode());
	}

	protected override bool Visit(GemBox.Document.Drawing.PreservedDrawingElement e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	protected override bool Visit(PreservedInline e)
	{
		this._foundElement = e;
		return this.TryResolveCharacterStyle(AsStyleSource(e).GetNode());
	}

	public static bool Find<U>(Element e, Func<TextStyle, U> f, out U value)
	{
		ElementFinder<U> v = ElementFinder<U>.Create(f, e);
		v.SetDocument(e.Document);
		e.Accept(v);
		v.Finish();
		value = v.GetValue();
		bool found = v.HasValue();
		v.ReturnToPool();
		return found;
	}

	internal static ElementFinder<T0> Create(Func<TextStyle, T0> f, Element e)
	{
		if (!ObjectPool<ElementFinder<T0>>.TryRent(out var v))
			return new ElementFinder<T0>(f, e);

		v.Reset(f, e);
		return v;
	}

	internal void Reset(Func<TextStyle, T0> f, Element e)
	{
		this.SetValueSelector(f);
		this._field = e;
	}

	/// <summary>
	/// Clears the target so a finder returned to the pool holds no element.
	/// </summary>
	private protected override void Reset()
	{
		base.Reset();
		this._field = null;
	}
}
