/*
 * Finds a cell-style value for an element by visiting it and its surroundings with a pooled
 * visitor. A Visit that returns true lets the walk continue and false ends it. A table cell's own
 * format is tried first, then the table's style for the cell recorded earlier. Reaching the
 * document counts as found with the default of T0. TryResolveValue rents a visitor, copies out
 * value and hasResult, and recycles the visitor. Reset clears every field so the next rental
 * starts fresh.
 */
using System;

internal sealed class ResolvingVisitor<T0> : VisitorBase<ResolvingVisitor<T0>>
{
	private Func<CellStyleProperties, T0> resolveFunc;

	private GemBox.Document.Tables.TableCell tableCell;

	private T0 value;

	private bool hasResult;

	private ResolvingVisitor(Func<CellStyleProperties, T0> resolveFunc)
	{
		this.resolveFunc = resolveFunc;
	}

	protected override bool Visit(GemBox.Document.DocumentModel element)
	{
		// Reaching the document root ends the walk as found, with the default of T0 as the value.
		value = default(T0);
		hasResult = true;
		return false;
	}

	protected override bool Visit(GemBox.Document.Section element)
	{
		// Elements that cannot hold cell formatting return true so the walk passes through them,
		// and every other pass-through override does the same.
		return true;
	}

	protected override bool Visit(GemBox.Document.HeaderFooter element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Paragraph element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Tables.Table element)
	{
		TableProperties properties = ((IFormatHolder<TableProperties>)element).GetFormat();
		// The table style is consulted only when one is set, using the style options and the cell
		// recorded by Visit(TableCell). That field is null if no cell was visited first.
		if (properties.GetStyle() != null && AsStyleSource<GemBox.Document.Tables.TableStyle>(properties.GetStyle()).TryResolve<T0>(properties.GetStyleOptions(), tableCell, resolveFunc, out T0 result))
		{
			value = result;
			hasResult = true;
			return false;
		}
		// A table ends the walk even when nothing resolved, and hasResult stays false.
		return false;
	}

	protected override bool Visit(GemBox.Document.Tables.TableRow element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Tables.TableCell element)
	{
		// The cell's direct format is tried before the table style, so a value set directly on the
		// cell wins.
		if (AsFormatSource<GemBox.Document.Tables.TableCell>(element).GetFormat().TryResolve<T0>(resolveFunc, out T0 result))
		{
			value = result;
			hasResult = true;
			return false;
		}
		// The cell is kept so the later table-style lookup knows which cell it is resolving for.
		tableCell = element;
		return true;
	}

	protected override bool Visit(GemBox.Document.Field element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Hyperlink element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Drawing.PreservedDrawingElement element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Drawing.Shape element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.OleObject element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Drawing.Group element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.TextBox element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Picture element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Run element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.BookmarkStart element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.BookmarkEnd element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.SpecialCharacter element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.PreservedInline element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.TableOfEntries element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Note element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.CustomMarkups.BlockContentControl element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.CustomMarkups.InlineContentControl element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Chart element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.CommentStart element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.CommentEnd element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Comment element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.Tracking.MoveRangeSeparator element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.AlignmentTab element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.EditableRangeStart element)
	{
		return true;
	}

	protected override bool Visit(GemBox.Document.EditableRangeEnd element)
	{
		return true;
	}

	/// <summary>
	/// Narrows the element to the interface, and the generic constraint guarantees the conversion
	/// at compile time.
	/// </summary>
	private static IFormatSource<CellStyleProperties> AsFormatSource<U>(U item) where U : IFormatSource<CellStyleProperties>
	{
		return item;
	}

	private static ITableStyleSource<CellStyleProperties> AsStyleSource<U>(U item) where U : ITableStyleSource<CellStyleProperties>
	{
		return item;
	}

	public static bool TryResolveValue<U>(GemBox.Document.Element element, Func<CellStyleProperties, U> resolveFunc, out U result)
	{
		// The visitor type is ResolvingVisitor<U>, so renting uses the pool for U rather than for
		// T0.
		ResolvingVisitor<U> visitor = ResolvingVisitor<U>.Create(resolveFunc);
		element.Accept(visitor);
		// The results are copied out before Recycle is called on the visitor.
		result = visitor.value;
		bool found = visitor.hasResult;
		visitor.Recycle();
		return found;
	}

	internal static ResolvingVisitor<T0> Create(Func<CellStyleProperties, T0> resolveFunc)
	{
		// A new visitor is built only when the pool has none to lend. A rented one is given the
		// new function through SetSource.
		if (!ObjectPool<ResolvingVisitor<T0>>.TryRent(out ResolvingVisitor<T0> visitor))
		{
			return new ResolvingVisitor<T0>(resolveFunc);
		}
		visitor.SetSource(resolveFunc);
		return visitor;
	}

	internal void SetSource(Func<CellStyleProperties, T0> resolveFunc)
	{
		this.resolveFunc = resolveFunc;
	}

	private protected override void Reset()
	{
		// Clearing tableCell and hasResult keeps an earlier lookup's cell or result from leaking
		// into the next rental.
		resolveFunc = null;
		tableCell = null;
		value = default(T0);
		hasResult = false;
	}
}
