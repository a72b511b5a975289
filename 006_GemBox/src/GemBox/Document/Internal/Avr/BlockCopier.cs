/*
 * Copies each element of the source view into the destination at the position the struct index
 * mapper gives for its source cursor; the copy plan is taken from the mapper once, here, and
 * reused.
 */
using System;


namespace GemBox.Document.Internal.Avr
{
	internal sealed class BlockCopier<T0, T1> :
		CopyOperationBase<T1>
		where T0 : struct, IIndexMapper
		where T1 : unmanaged, IElement<T1>
	{
		public BlockCopier(ExecutionContext context, T0 mapper, OutputDescriptor<T1> output, KernelContext kernel)
			: base(context, output, kernel)
		{
			this.mapper = mapper;
			this.plan = mapper.__na62d59c8d370af9ec8111e8f();
		}
		protected override CopyPlan __ncac5c0937b43016080bf0712()
		{
			return this.plan;
		}
		protected override void CopyMapped(MatrixView<T1> source, MatrixView<T1> destination)
		{
			int index;
			MatrixStorage<T1> storage;
			IndexCursor cursor;
			cursor = new IndexCursor();
			storage = source.cvuk;
			cursor.yvr(0);
			// Outer counter walks source rows, fetching each row's span once; the inner counter
			// walks that row's elements.
			while (cursor.yvq() < source.cbed())
			{
				IndexCursor target;
				global::System.Span<T1> row = storage.owk(cursor.yvq());
				cursor.yvp(0);
				while (cursor.yvo() < source.cbeb())
				{
					// T0 is a struct, so the call runs on a copy and any state it changes is
					// discarded.
					T0 currentMapper = this.mapper;
					target = currentMapper.__n08c6116654d2b085d3b0e2dc(cursor);
					destination[target.yvo(), target.yvq()] = row[cursor.yvo()];
					index = cursor.yvo();
					cursor.yvp(index + 1);
				}
				index = cursor.yvq();
				cursor.yvr(index + 1);
			}
		}
	}
}
