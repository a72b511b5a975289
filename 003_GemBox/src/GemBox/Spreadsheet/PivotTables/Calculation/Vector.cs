/*
 * Vector holds an ordered list of pivot cache items as dimensions, labels, an optional data field,
 * two optional aggregation factories and display flags. Merge joins two vectors into a new one and
 * throws when both sides set conflicting data aggregations or data fields. Equals and GetHashCode
 * compare the aggregations, the data field, the dimension sequence in order and ShowData. They
 * ignore Labels, ShowLabel and PageBreakAfter, so vectors that differ only in those count as
 * equal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

namespace GemBox.Spreadsheet.PivotTables.Calculation
{
   internal class Vector
   {
      public IAggregationFunctionFactory DataAggregation { get; }

      public IAggregationFunctionFactory SubtotalsAggregation { get; }

      /// <summary>
      /// The subtotal aggregation wins when set; otherwise this falls back to the data aggregation,
      /// and it is null when neither is set.
      /// </summary>
      public IAggregationFunctionFactory Aggregation => SubtotalsAggregation ?? DataAggregation;
      public ReadOnlyCollection<VectorLabel> Labels { get; }
      public PivotField DataField { get; }
      public ReadOnlyCollection<PivotCacheItem> Dimensions { get; }
      public bool ShowData { get; }
      public bool ShowLabel { get; }
      public bool PageBreakAfter { get; }

      public Vector(IList<PivotCacheItem> dimensions, IList<VectorLabel> labels, PivotField dataField, IAggregationFunctionFactory dataAggregation, IAggregationFunctionFactory subtotalsAggregation, bool showData = true, bool showLabel = true, bool pageBreakAfter = false)
      {
         // ReadOnlyCollection wraps the caller's lists without copying them, so later changes to
         // those lists show through here.
         Dimensions = new ReadOnlyCollection<PivotCacheItem>(dimensions);
         Labels = new ReadOnlyCollection<VectorLabel>(labels);
         DataField = dataField;
         DataAggregation = dataAggregation;
         SubtotalsAggregation = subtotalsAggregation;
         ShowData = showData;
         ShowLabel = showLabel;
         PageBreakAfter = pageBreakAfter;
      }

      /// <summary>
      /// This is true for an empty dimension list or when the first dimension is null.
      /// </summary>
      public bool IsCurrentDimensionTotal => Dimensions.Count == 0 || Dimensions[0] == null;

      public Vector Merge(Vector otherVector)
      {
         // A null on either side never conflicts; only two non-null factories that are not Equal
         // throw.
         if (DataAggregation != null && otherVector.DataAggregation != null && !DataAggregation.Equals(otherVector.DataAggregation))
            throw new InvalidOperationException("Cannot merge two vectors both having different data aggregation functions");

         if (DataField != null && otherVector.DataField != null && DataField != otherVector.DataField)
            throw new InvalidOperationException("Cannot merge two vectors both having different data fields");

         // This vector's dimensions come first, so [A] merged with [B, C] gives [A, B, C].
         var dimensions = new List<PivotCacheItem>(Dimensions.Count + otherVector.Dimensions.Count);
         dimensions.AddRange(Dimensions);
         dimensions.AddRange(otherVector.Dimensions);

         IAggregationFunctionFactory subtotalsAggregation, dataAggregation;

         // When both vectors carry a subtotal aggregation, the result drops both aggregations and
         // its Aggregation becomes null. Otherwise each aggregation takes the first non-null
         // value, preferring this vector's.
         if (SubtotalsAggregation != null && otherVector.SubtotalsAggregation != null)
         {
            subtotalsAggregation = null;
            dataAggregation = null;
         }
         else
         {
            subtotalsAggregation = SubtotalsAggregation ?? otherVector.SubtotalsAggregation;
            dataAggregation = DataAggregation ?? otherVector.DataAggregation;
         }

         // The flags combine with AND, so the merged vector shows data or labels, or breaks the
         // page, only if both inputs do.
         return new Vector(dimensions, Labels.Concat(otherVector.Labels).ToList(), DataField ?? otherVector.DataField, dataAggregation, subtotalsAggregation, ShowData && otherVector.ShowData, ShowLabel && otherVector.ShowLabel, PageBreakAfter && otherVector.PageBreakAfter);
      }

      protected bool Equals(Vector other)
      {
         return Equals(DataAggregation, other.DataAggregation) && Equals(SubtotalsAggregation, other.SubtotalsAggregation) && Equals(DataField, other.DataField) && Dimensions.SequenceEqual(other.Dimensions) && ShowData == other.ShowData;
      }

      public override bool Equals(object obj)
      {
         if (ReferenceEquals(null, obj)) return false;
         if (ReferenceEquals(this, obj)) return true;
         // The exact type check means an instance of a derived type never equals a plain Vector.
         if (obj.GetType() != GetType()) return false;
         return Equals((Vector)obj);
      }

      public override int GetHashCode()
      {
         // Unchecked lets the multiplications by 397 wrap on overflow instead of throwing.
         unchecked
         {
            int dimensionsHashCode = 0;
            // This fold depends on order, matching SequenceEqual in Equals, and null dimensions
            // add 0.
            foreach (var dimension in Dimensions)
               dimensionsHashCode = (dimensionsHashCode * 397) ^ (dimension != null ? dimension.GetHashCode() : 0);

            int hashCode = DataAggregation != null ? DataAggregation.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ (SubtotalsAggregation != null ? SubtotalsAggregation.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (DataField != null ? DataField.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ dimensionsHashCode;
            hashCode = (hashCode * 397) ^ ShowData.GetHashCode();
            return hashCode;
         }
      }
   }
}
