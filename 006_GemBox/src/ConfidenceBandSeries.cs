/*
 * Holds a series of ordered items and derives a vertical band around a mean value, where the mean
 * is the baseline of the first item. ApplyErrorBounds asks ComputeExtents for a distance below and
 * a distance above that mean, chosen by a SpacingRule and a numeric value. It then stores a bounds
 * rectangle that spans the series extent horizontally and from mean minus below to mean plus above
 * vertically. The nested SelectorCache reads start or end offsets from items, and gives 0 for any
 * item whose kind is not 0.
 */
using System;

internal sealed partial class ConfidenceBandSeries : Collection2<OrderedItem>
{
	#region Constructors

	public ConfidenceBandSeries() { }
	#endregion
	#region PublicOverrideMethods

	[global::System.Runtime.CompilerServices.SpecialName]
	public override MarkerKind SeriesKind() { return MarkerKind.Line; }

	/// <summary>
	/// Needs at least one item, and the first item must cast to TextRun5, or this throws.
	/// </summary>
	public Double Mean() { return ((TextRun5)(Object)this.GetItems()[0]).GetBaseline(); }
	#endregion
	#region PrivateMethods

	private void ComputeExtents(SpacingRule rule, Double value, out Double below, out Double above)
	{
		switch (rule)
		{
			// Exactly splits the value 80/20 and ignores the stored spreads, so below + above
			// equals value: a value of 10 gives 8 below and about 2 above.
			case SpacingRule.Exactly:
				below = value * 0.8;
				above = value * 0.19999999999999996;
				break;
			case SpacingRule.AtLeast:
				below = this.GetLowerSpread();
				above = this.GetUpperSpread();
				// AtLeast keeps the stored spreads unless together they fall short of value; then
				// only below grows. With spreads 2 and 3 and value 10, below becomes 7 and above
				// stays 3.
				if (below + above < value)
				{
					below = value - above;
					break;
				}
				break;
			default:
				// A NaN value means no scaling, so the stored spreads are used as they are.
				if (Double.IsNaN(value))
				{
					below = this.GetLowerSpread();
					above = this.GetUpperSpread();
				}
				else if (value < 1.0)
				{
					below = this.GetLowerSpread() * value;
					above = this.GetUpperSpread() * value;
				}
				else
				{
					// Values of 1 or more scale the whole band but keep below fixed, so all the
					// growth goes above. With spreads 2 and 3 and value 2, the total is 10, so
					// above is 8.
					below = this.GetLowerSpread();
					above = (below + this.GetUpperSpread()) * value - below;
				}
				break;
		}
	}
	#endregion
	#region PublicMethods

	public void ApplyErrorBounds(SpacingRule rule, Double value)
	{
		Double below;
		Double above;
		this.ComputeExtents(rule, value, out below, out above);
		// X runs from the extent minimum to its maximum, and Y from Mean - below to Mean + above.
		// Mean is read twice, so an empty series throws here.
		this.SetBounds(new Bounds(PolygonGeometry2.CreateVector(this.GetExtent().GetMinimum(), this.Mean() - below), PolygonGeometry2.CreateVector(this.GetExtent().GetMaximum(), this.Mean() + above)));
	}
	#endregion
	#region Nested Classes

	[global::System.Serializable]
	private sealed class SelectorCache
	{
		#region PublicFields

		public static readonly ConfidenceBandSeries.SelectorCache Instance;
		#endregion
		#region Constructors

		static SelectorCache()
		{
			Instance = new ConfidenceBandSeries.SelectorCache();
		}

		public SelectorCache() { }
		#endregion
		#region PublicMethods

		/// <summary>
		/// Gives 0.0 for any item whose kind is not 0, so only items of kind 0 are cast to
		/// TextRun5.
		/// </summary>
		internal Double SelectLower(OrderedItem item)
		{
			if ((Int32)item.GetKind() != 0)
				return 0.0;

			return ((TextRun5)(Object)item).GetStartOffset();
		}

		internal Double SelectUpper(OrderedItem item)
		{
			if ((Int32)item.GetKind() != 0)
				return 0.0;

			return ((TextRun5)(Object)item).GetEndOffset();
		}
		#endregion
		#region Fields

		public static Func<OrderedItem, Double> LowerSelector;

		public static Func<OrderedItem, Double> UpperSelector;
		#endregion
	}
	#endregion
}
