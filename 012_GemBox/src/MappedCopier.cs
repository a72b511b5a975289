/*
 * Copies each element of a source command list into a target, writing it at the coordinates the
 * mapping returns for its source position. The mapping's handle is read once at construction and
 * served afterwards.
 */
using System;

internal sealed partial class MappedCopier<TMapping, TElement> : MappedCopyBase<TElement>
	where TMapping : struct, IMapping2
	where TElement : unmanaged, IElement<TElement>
{
	#region Constructors

	public MappedCopier(RenderContext context, TMapping valueConverter, BufferDescriptor<TElement> descriptor, Placement placement) : base(context, descriptor, placement)
	{
		mapping = valueConverter;
		handle = valueConverter.GetHandle();
	}

	#endregion Constructors

	#region Methods

	protected override Handle GetHandle() => handle;

	protected override void Copy(CommandList<TElement> source, CommandList<TElement> target)
	{
		int i;

		Span<TElement> y;

		RowAccessor<TElement> rowSpan;

		Cursor position;

		position = default;
		rowSpan = source.Rows;

		position.SetY(0);
		while (position.GetY() < source.GetHeight())
		{
			// Each row span is fetched once and reused for every column of that row.
			y = rowSpan.GetRow(position.GetY());

			position.SetX(0);
			while (position.GetX() < source.GetWidth())
			{
				var valueConverter = this.mapping;
				var converterPosition = valueConverter.Map(position);

				// The element is read from its unmapped column and written at the mapped position.
				target[converterPosition.GetX(), converterPosition.GetY()] = y[position.GetX()];

				i = position.GetX();
				position.SetX(i + 1);
			}

			i = position.GetY();
			position.SetY(i + 1);
		}
	}

	#endregion Methods
}
