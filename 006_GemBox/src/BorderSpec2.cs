/*
 * Turns a space-separated string of three measures into border widths and maps them to a
 * double-line border style. Parse fills the right, top and bottom widths in that order.
 * ToBorderStyle treats the right width as the outer line, its argument as the inner line and the
 * top width as the gap. It mirrors the pair for right or bottom sides and picks a thin-thick or
 * thick-thin style, falling back to Double.
 */
using GemBox.Document;

internal sealed class BorderSpec2 {
    private double topWidth;

    private double rightWidth;

    private double bottomWidth;

    public double GetTopWidth() {
        return topWidth;
    }

    public void SetTopWidth(double a) {
        topWidth = a;
    }

    public double GetRightWidth() {
        return rightWidth;
    }

    public void SetRightWidth(double a) {
        rightWidth = a;
    }

    public double GetBottomWidth() {
        return bottomWidth;
    }

    public void SetBottomWidth(double a) {
        bottomWidth = a;
    }

    /// <summary>
    /// Splits on single spaces only. Any count other than three returns a spec with all widths
    /// zero, including counts changed by doubled or leading spaces, such as "1  2 3". The first
    /// part goes to the right width, not the top.
    /// </summary>
    public static BorderSpec2 Parse(string a) {
        string[] array = a.Split(new char[1] { ' ' });
        if (array.Length != 3) {
            return new BorderSpec2();
        }
        BorderSpec2 spec = new BorderSpec2();
        spec.SetRightWidth(DocumentConverters.ParseMeasure(array[0]));
        spec.SetTopWidth(DocumentConverters.ParseMeasure(array[1]));
        spec.SetBottomWidth(DocumentConverters.ParseMeasure(array[2]));
        return spec;
    }

    public BorderStyle ToBorderStyle(double a, MultipleBorderTypes b) {
        BorderPairState state = default(BorderPairState);
        // Thresholds are strict: a width of exactly 3.0 counts as Thin, and a top width of exactly
        // 6.0 gives a Medium gap, not Large.
        state.SetOuterLine((GetRightWidth() > 3.0) ? BorderPairState.LineThickness.Thick : BorderPairState.LineThickness.Thin);
        state.SetInnerLine((a > 3.0) ? BorderPairState.LineThickness.Thick : BorderPairState.LineThickness.Thin);
        state.SetGapSize((GetTopWidth() > 6.0) ? BorderPairState.GapSize.Large : ((GetTopWidth() > 3.0) ? BorderPairState.GapSize.Medium : BorderPairState.GapSize.Small));
        BorderPairState pair = state;
        // Right and bottom sides swap the outer and inner lines. Example: right 4, argument 1 and
        // top 5 give a Thick outer line, a Thin inner line and a Medium gap, so
        // ThickThinMediumGap; with Right in the mask the result becomes ThinThickMediumGap.
        if ((b & (MultipleBorderTypes.Right | MultipleBorderTypes.Bottom)) != 0) {
            BorderPairState.LineThickness outer = pair.GetOuterLine();
            pair.SetOuterLine(pair.GetInnerLine());
            pair.SetInnerLine(outer);
        }
        BorderPairState.LineThickness outerLine = pair.GetOuterLine();
        if (outerLine == BorderPairState.LineThickness.Thin) {
            // Two thin lines have no thin-thick form and yield Double.
            if (pair.GetInnerLine() != BorderPairState.LineThickness.Thick) {
                return BorderStyle.Double;
            }
            switch (pair.GetGapSize()) {
            case BorderPairState.GapSize.Large:
                return BorderStyle.ThinThickLargeGap;
            case BorderPairState.GapSize.Medium:
                return BorderStyle.ThinThickMediumGap;
            case BorderPairState.GapSize.Small:
                return BorderStyle.ThinThickSmallGap;
            }
        } else if (outerLine == BorderPairState.LineThickness.Thick && pair.GetInnerLine() == BorderPairState.LineThickness.Thin) {
            switch (pair.GetGapSize()) {
            case BorderPairState.GapSize.Large:
                return BorderStyle.ThickThinLargeGap;
            case BorderPairState.GapSize.Medium:
                return BorderStyle.ThickThinMediumGap;
            case BorderPairState.GapSize.Small:
                return BorderStyle.ThickThinSmallGap;
            }
        }
        // Reached when both lines are Thick.
        return BorderStyle.Double;
    }

    /// <summary>
    /// Mutable value type, so the copy held in pair and the swap in ToBorderStyle act on locals
    /// only.
    /// </summary>
    internal struct BorderPairState {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GapSize gapSize;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private LineThickness outerLine;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private LineThickness innerLine;

        public readonly GapSize GetGapSize() {
            return gapSize;
        }

        public void SetGapSize(GapSize a) {
            gapSize = a;
        }

        public readonly LineThickness GetOuterLine() {
            return outerLine;
        }

        public void SetOuterLine(LineThickness a) {
            outerLine = a;
        }

        public readonly LineThickness GetInnerLine() {
            return innerLine;
        }

        public void SetInnerLine(LineThickness a) {
            innerLine = a;
        }

        public enum LineThickness {
            Thin = 0,
            Thick = 1,
        }

        public enum GapSize {
            Small = 0,
            Medium = 1,
            Large = 2,
        }
    }
}
