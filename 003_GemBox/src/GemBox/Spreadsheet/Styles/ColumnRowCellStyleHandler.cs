/*
 * Declares the two hooks a concrete handler must supply: an optional base handler, and the
 * adjacent handler for a given side. It also sets the rules for settling a shared edge. Each
 * side's stored border is compared with the neighbour's opposite side, and the stronger one wins.
 * Null ranks below any border; SingleBorderData.CompareTo decides next, then colour brightness.
 */
using System;

namespace GemBox.Spreadsheet.Styles
{
	/// <exclude/>
	internal abstract partial class ColumnRowCellStyleHandler : AbstractStyleHandler
	{
		#region Properties

		protected abstract AbstractStyleHandler BaseHandler
		{
			get;
		}

		#endregion

		#region Methods

		protected abstract ColumnRowCellStyleHandler GetNeighborHandler(IndividualBorder selector);

		private void ClearBorderDirect(IndividualBorder selector)
		{
			// Writes null only when the side currently has a value, so an already empty side is
			// not rewritten.
			if (SingleBorderData.HasValue(GetBorderDirect(selector)))
				SetBorderDirect(selector, null);
		}

		private SingleBorderData? GetNeighborBorderDirect(IndividualBorder selector)
		{
			ColumnRowCellStyleHandler neighborHandler = GetNeighborHandler(selector);
			// A missing neighbour counts as a null border, which ranks lowest, so an edge side
			// keeps its own border.
			return neighborHandler == null ? null : neighborHandler.GetBorderDirect(GetOppositeSelector(selector));
		}

		internal void ClearNeighborBorderDirect(IndividualBorder selector)
		{
			ColumnRowCellStyleHandler neighborHandler = GetNeighborHandler(selector);
			if (neighborHandler != null)
				neighborHandler.ClearBorderDirect(GetOppositeSelector(selector));
		}

		private int CompareBorders(SingleBorderData? first, SingleBorderData? second)
		{
			// null (lower than any other border)
			if (second == null)
				return 1;
			// When both borders are null, the check above has already returned 1, so a pair of
			// nulls resolves to the first argument.
			if (first == null)
				return -1;

			// First by border style, then by color brightness.
			SingleBorderData firstBorder = first.Value;
			SingleBorderData secondBorder = second.Value;
			int result = firstBorder.CompareTo(secondBorder);
			if (result == 0)
				result = new SpreadsheetColor(firstBorder.Color, Colors, true).CompareBrightness(new SpreadsheetColor(secondBorder.Color, Colors, true));

			return result;
		}

		private SingleBorderData? GetBorderResolved(SingleBorderData? first, SingleBorderData? second)
		{
			if (CompareBorders(first, second) < 0)
				return second;

			return first;
		}

		private BorderData GetBorderResolved()
		{
			BorderData resolvedBorder = null;
			GetBorderResolved(IndividualBorder.Left, ref resolvedBorder);
			GetBorderResolved(IndividualBorder.Right, ref resolvedBorder);
			GetBorderResolved(IndividualBorder.Top, ref resolvedBorder);
			GetBorderResolved(IndividualBorder.Bottom, ref resolvedBorder);

			return resolvedBorder;
		}

		private void GetBorderResolved(IndividualBorder selector, ref BorderData border)
		{
			SingleBorderData? neighborBorder = GetNeighborBorderDirect(selector);
			// Example: own Left is null and the left neighbour's Right is set. The comparison
			// gives -1, so the result becomes a clone of the stored border with Left replaced.
			if (CompareBorders(GetBorderDirect(selector), neighborBorder) < 0)
			{
				// The clone is made once, on the first side a neighbour wins, and reused for later
				// sides. If no side is won, the result stays null.
				if (border == null)
					border = GetBorderDirect().Clone();

				border.Set(selector, neighborBorder);
			}
		}

		private bool IsBorderResolved()
		{
			return IsBorderResolved(IndividualBorder.Left)
				|| IsBorderResolved(IndividualBorder.Right)
				|| IsBorderResolved(IndividualBorder.Top)
				|| IsBorderResolved(IndividualBorder.Bottom);
		}

		private bool IsBorderResolved(IndividualBorder selector)
		{
			return CompareBorders(GetBorderDirect(selector), GetNeighborBorderDirect(selector)) < 0;
		}

		private static IndividualBorder GetOppositeSelector(IndividualBorder selector)
		{
			switch (selector)
			{
				case IndividualBorder.Left:
					return IndividualBorder.Right;
				case IndividualBorder.Right:
					return IndividualBorder.Left;
				case IndividualBorder.Top:
					return IndividualBorder.Bottom;
				case IndividualBorder.Bottom:
					return IndividualBorder.Top;
				default:
					throw new InvalidOperationException();
			}
		}

		#endregion
	}
}
