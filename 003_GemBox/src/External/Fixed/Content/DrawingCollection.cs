/*
 * Holds a group drawing's children: each added drawing must be non-null and parentless, gets the
 * owning group as parent, and loses it on removal. GetDescendants searches nested groups through
 * the base Where, and AddText appends text drawings and advances the text matrix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace External.Fixed.Content
{
	sealed class DrawingCollection : Collection<Drawing>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly GroupDrawing groupDrawing;

		internal DrawingCollection(GroupDrawing groupDrawing)
		{
			this.groupDrawing = groupDrawing;
		}

		public IEnumerable<T> GetDescendants<T>(Predicate<T> predicate)
			where T : Drawing
		{
			// The converter descends only into GroupDrawing items, so nested groups are searched
			// at any depth.
			return this.Where<T>(
				delegate(Drawing drawing)
				{
					var groupDrawing = drawing as GroupDrawing;
					return (groupDrawing != null) ? groupDrawing.Drawings : null;
				}, predicate);
		}

		protected override void VerifyItem(int index, Drawing drawing)
		{
			base.VerifyItem(index, drawing);

			// A drawing can belong to only one group at a time. Remove it from its old group
			// first, which clears Parent through DetachItem.
			if (drawing.Parent != null)
				throw new InvalidOperationException(Class15.smethod_0(-1943182890));
		}

		protected override void AttachItem(int index, Drawing drawing)
		{
			drawing.SetParent(this.groupDrawing);
		}

		protected override void DetachItem(int index)
		{
			this[index].SetParent(null);
		}

		public Matrix AddText(string text, Matrix txMatrix, DrawingState state, IList<KeyValuePair<int, double>> userAdvanceWidths)
		{
			TextDrawing textDrawing = new TextDrawing(text, txMatrix, state, userAdvanceWidths);

			// Empty text, or text containing the marker string, adds nothing and leaves the matrix
			// unchanged.
			if (string.IsNullOrEmpty(textDrawing.Text))
				return txMatrix;

            if (textDrawing.Text.Contains(Class15.smethod_0(-1943182973)))
                return txMatrix;

			this.Add(textDrawing);
			// The advance width is computed with the matrix's horizontal scale, and the returned
			// matrix is moved right by it so the next run starts where this one ends.
			return txMatrix.TranslateHorizontal(textDrawing.CalculateTotalAdvanceWidth(txMatrix.ScaleX));
		}
	}
}
