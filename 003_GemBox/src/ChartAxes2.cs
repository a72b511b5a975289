/*
 * Holds an axis layer, pen, brush and a transform pair, and returns the inverse transform whenever
 * the solver configuration reports inversion.
 */
using System.Numerics;

internal sealed class ChartAxes2 : ChartAxisBase {
    internal Layer Layer;
    internal Matrix3x2 Transform = Matrix3x2.Identity;
    internal Matrix3x2 InverseTransform = Matrix3x2.Identity;
    internal Pen Pen;
    internal Brush3 Brush;

    public Matrix3x2 GetActiveTransform(SolverContext a) {
        return !a.Config.IsInverted() ? this.Transform : this.InverseTransform;
    }
}
