/*
 * Holds a list of non-negative widths plus a separate total, checks them in the public
 * constructor, and provides scaling, PDF array output, text output and value equality. A default
 * Weights has a null array and acts as an empty list with total 0, because every reader goes
 * through GetValues.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal struct Weights : IEquatable<Weights> {

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Double[] widths;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Double defaultWidth;
    public Weights (Double defaultWidth, params Double[] widths) {

        ArgumentValidator.NotNull (widths, ResourceStrings.GetString (-1865303870));

        // defaultWidth must be non-negative after ValidateNumber, and a positive value needs at
        // least one width.
        if (NumericObject.ValidateNumber (defaultWidth) < 0) {
            throw new ArgumentOutOfRangeException (ResourceStrings.GetString (-1864710050), defaultWidth, ResourceStrings.GetString (-1864710077));
        } else if (defaultWidth > 0 && (widths.Length == 0)) {
            throw new ArgumentOutOfRangeException (ResourceStrings.GetString (-1864709994), defaultWidth, ResourceStrings.GetString (-1864709989));
        }

        Double totalWidths = 0;
        for (Int32 i = 0; i < widths.Length; i++) {
            Double widthInPoints = NumericObject.ValidateNumber (widths[i]);
            if (widthInPoints >= 0) {
                totalWidths += widthInPoints;
            } else {
                throw new ArgumentException (StringFormatter.amed (ResourceStrings.GetString (-1864709938), new Object[] { i }), ResourceStrings.GetString (-1864708351));
            }
        }

        // A non-empty list must sum to more than zero; an empty list is allowed when defaultWidth
        // is 0.
        if ((widths.Length != 0) && totalWidths == 0) {
            throw new ArgumentException (ResourceStrings.GetString (-1864708234), ResourceStrings.GetString (-1864708286));
        }

        this.defaultWidth = defaultWidth;
        // The array is stored as passed, so later changes made by the caller show through.
        this.widths = widths;
    }
    /// <summary>
    /// Skips every check, so internal callers must pass values that already meet the public
    /// constructor's rules.
    /// </summary>
    internal Weights (Double[] widths, Double defaultWidth) {
        this.widths = widths;
        this.defaultWidth = defaultWidth;
    }
    internal WeightedVector Normalize (Double absoluteScaleFactor) {
        // Example: widths [2, 4], total 3 and factor 2 give [1, 2] and 1.5. With factor 1 the
        // stored array itself is handed on, not a clone.
        if (absoluteScaleFactor == 1) {
            return new WeightedVector (this.GetValues (), this.GetTotal ());
        }

        Double[] scaled = (Double[])this.GetValues ().Clone ();
        for (Int32 i = 0; i < scaled.Length; i++) {
            scaled[i] /= absoluteScaleFactor;
        }

        return new WeightedVector (scaled, this.GetTotal () / absoluteScaleFactor);
    }
    internal Double[] GetValues () {
        return this.widths ?? Array.Empty<Double> ();
    }
    public IList<Double> AsReadOnlyList () {
        return new ReadOnlyCollection<Double> (this.GetValues ());
    }
    public readonly Double GetTotal () {
        return this.defaultWidth;
    }
    internal PdfArray ToVector () {
        Double[] widths = this.GetValues ();
        // No widths yields null rather than an empty PdfArray.
        if (widths.Length == 0) {
            return null;
        }
        PdfArray result = PdfArray.cdkw (widths.Length);
        for (Int32 i = 0; i < widths.Length; i++) {
            result.Add (NumericObject.Create (widths[i]));
        }
        return result;
    }
    public override String ToString () {
        String result = DashKind.beip (this);
        // DashKind.beip is tried first; otherwise the total and a separator appear only when the
        // total is non-zero, followed by the values joined between two resource strings.
        return result ?? ((this.GetTotal () != 0 ? this.GetTotal ().ToString ((IFormatProvider)null) + ResourceStrings.GetString (-1865220374) : String.Empty) + ResourceStrings.GetString (-1865222408) + StringFormatter.amec (this.GetValues (), ResourceStrings.GetString (-1865220374), default(Boolean?)) + ResourceStrings.GetString (-1865222878));
    }
    public Boolean Equals (Weights other) {
        Double[] left = this.GetValues ();
        Double[] right = other.GetValues ();
        if (left.Length != right.Length) {
            return false;
        }
        // Totals are compared before the array-reference shortcut; totals and elements both use
        // the StopMarker.Sentinel comparer, which GetHashCode also uses, so equal values get equal
        // hashes.
        if (!StopMarker.Sentinel.Equals (this.GetTotal (), other.GetTotal ())) {
            return false;
        }
        if (left == right) {
            return true;
        }
        for (Int32 i = 0; i < left.Length; i++) {
            if (!StopMarker.Sentinel.Equals (left[i], right[i])) {
                return false;
            }
        }
        return true;
    }
    public override Boolean Equals (Object obj) {
        if (obj is Weights) {
            Weights o = (Weights)obj;
            return Equals (o);
        }
        return false;
    }
    public override Int32 GetHashCode () {
        HashCombiner hashCodeCalculator;
        hashCodeCalculator = default;
        Double[] values = this.GetValues ();
        for (Int32 i = 0; i < values.Length; i++) {
            hashCodeCalculator.Add (StopMarker.Sentinel.GetHashCode (values[i]));
        }
        hashCodeCalculator.Add (StopMarker.Sentinel.GetHashCode (this.GetTotal ()));
        return hashCodeCalculator.ToHashCode ();
    }
    public static Boolean operator == (Weights a, Weights b) {
        return a.Equals (b);
    }
    public static Boolean operator != (Weights a, Weights b) {
        return !(a == b);
    }
}
