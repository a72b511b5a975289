internal interface EvaluatorBase
{
    /// <summary>
    /// Font measurement: Measure returns a value and reports units per em through an out parameter,
    /// and Compute covers length items from start and reports an extent.
    /// </summary>
    int Measure(FontFaceBase face, out int unitsPerEm);
    double Compute(FontSpec font, int start, int length, out double extent);
}
