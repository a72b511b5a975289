/*
 * View of three triangle corners stored in an evaluation context at three offsets. Each corner is
 * a point at its offset, followed at offset + 2 by either a constant or an expression. Which of
 * the two is used depends on whether the context holds constants. Reads and writes go straight to
 * the context, and writes reject a value of the wrong kind. As an ICellValueProcessor, it builds a
 * gradient evaluator from the corners, or returns null when they are collinear.
 */
using System;

internal struct TriangleVertexSet : ICellValueProcessor
{
    /// <summary>
    /// Copies of this struct share the same context, so a write through any copy is seen by all of
    /// them.
    /// </summary>
    private readonly EvaluationContext context;
    private readonly ConnectorEdge edge;
    internal readonly int offsetA;
    internal readonly int offsetB;
    internal readonly int offsetC;

    internal TriangleVertexSet(EvaluationContext context, ConnectorEdge edge, int offsetA, int offsetB, int offsetC)
    {
        this.context = context;
        this.edge = edge;
        this.offsetA = offsetA;
        this.offsetB = offsetB;
        this.offsetC = offsetC;
    }

    internal EvaluationContext GetGrid()
    {
        return context;
    }

    public ConnectorEdge GetLayout()
    {
        return edge;
    }

    public PointValue ReadFirstCorner()
    {
        return ReadCorner(offsetA);
    }

    internal void WriteFirstCorner(PointValue value)
    {
        // Each writer passes its own parameter-name label so that a rejected value names the
        // corner concerned.
        WriteCorner(offsetA, value, StringTable.GetLabel(-535448616));
    }

    public PointValue ReadSecondCorner()
    {
        return ReadCorner(offsetB);
    }

    internal void WriteSecondCorner(PointValue value)
    {
        WriteCorner(offsetB, value, StringTable.GetLabel(-535448618));
    }

    public PointValue ReadThirdCorner()
    {
        return ReadCorner(offsetC);
    }

    internal void WriteThirdCorner(PointValue value)
    {
        WriteCorner(offsetC, value, StringTable.GetLabel(-535448636));
    }

    private PointValue ReadCorner(int offset)
    {
        // The context's HasConstants flag picks constant or expression on both reads and writes,
        // so the slot at offset + 2 is always read as the same kind it was written as.
        if (context.HasConstants())
            return new PointValue(context.ReadPoint(offset), context.ReadConstant(offset + 2));

        return new PointValue(context.ReadPoint(offset), context.ReadExpression(offset + 2));
    }

    private void WriteCorner(int offset, PointValue value, string parameterName)
    {
        context.WritePoint(offset, value.GetPoint());
        if (context.HasConstants())
        {
            // A context with constants requires a value that carries a constant, and a context
            // without them requires one that does not; a mismatch throws ArgumentException.
            if (!value.HasConstant())
                throw new ArgumentException(StringTable.GetLabel(-535450785), parameterName);

            context.WriteConstant(offset + 2, value.GetConstant());
            return;
        }

        if (value.HasConstant())
            throw new ArgumentException(StringTable.GetLabel(-535451091), parameterName);

        context.WriteExpression(offset + 2, value.GetExpression());
    }

    public override string ToString()
    {
        // All three corners share one format label and PointValue's invariant provider, so the
        // output does not depend on culture.
        string cornerFormat = StringTable.GetLabel(-535449374);
        return string.Format(PointValue.InvariantProvider, StringTable.GetLabel(-535448590),
            GetLayout(),
            ReadFirstCorner().ToString(cornerFormat, PointValue.InvariantProvider),
            ReadSecondCorner().ToString(cornerFormat, PointValue.InvariantProvider),
            ReadThirdCorner().ToString(cornerFormat, PointValue.InvariantProvider));
    }

    BoundedGeometry ICellValueProcessor.Evaluate(bool useConstants, IEvaluator evaluator, ColorSpaceConverter converter, object state)
    {
        PointValue first = ReadFirstCorner();
        PointValue second = ReadSecondCorner();
        PointValue third = ReadThirdCorner();

        ColorValue point = first.GetPoint();
        double x1 = point.GetX();
        double y1 = point.GetY();
        point = second.GetPoint();
        double x2 = point.GetX();
        double y2 = point.GetY();
        point = third.GetPoint();
        double x3 = point.GetX();
        double y3 = point.GetY();

        // dx21 and dy21 run from corner 1 to corner 2; dx13 and dy13 run from corner 3 to corner
        // 1.
        double dx21 = x2 - x1;
        double dx13 = x1 - x3;
        double dy21 = y2 - y1;
        double dy13 = y1 - y3;

        // The determinant is twice the signed area. For corners (0,0), (1,0), (0,1): dx13 = 0,
        // dy21 = 0, dx21 = 1, dy13 = -1, so 0*0 - 1*(-1) = 1. Collinear corners such as (0,0),
        // (1,1), (2,2) give 0.
        double determinant = dx13 * dy21 - dx21 * dy13;
        // A zero determinant returns null because no evaluator can be built for a degenerate
        // triangle.
        if (determinant == 0d)
            return null;

        // The reciprocal is computed once and passed to the evaluator along with the raw
        // coordinates and edge differences.
        double inverse = 1d / determinant;

        // The caller's useConstants flag, not the context's, chooses between a constant-based
        // evaluator that uses the supplied evaluator and a color-based one.
        if (useConstants)
            return new ShadingGradientEvaluator(inverse, x1, y1, x2, y2, x3, y3, dx21, dx13, dy21, dy13, first.GetConstant(), second.GetConstant(), third.GetConstant(), evaluator);

        // Each corner's expression components are converted once by the converter into arrays
        // before the evaluator is built.
        double[] firstColor = converter.Convert(first.GetExpression().GetComponents()).ToArray();
        double[] secondColor = converter.Convert(second.GetExpression().GetComponents()).ToArray();
        double[] thirdColor = converter.Convert(third.GetExpression().GetComponents()).ToArray();
        return new GradientEvaluator(inverse, x1, y1, x2, y2, x3, y3, dx21, dx13, dy21, dy13, firstColor, secondColor, thirdColor);
    }
}
