/// <summary>
/// Draws chart gridlines for the x axis, the y axis and, when present, a secondary axis. Minor
/// lines are drawn at a fixed minor step. Major lines are drawn either at a fixed major step or,
/// when the axis has an origin override, at the positions its major step enumerates. Each line
/// spans the crossing axis's full range in data units and passes through MatrixOps.vgu with a
/// Matrix3x2 from the model before DrawLine. RightBounds is the pen for minor lines and LeftBounds
/// the pen for major lines, and a pen whose clek() is true is skipped.
/// </summary>
internal sealed class GridOverlayRenderer : OverlayRenderer {
    internal GridOverlayRenderer(ChartContext2 chartContext) : base(chartContext) {
    }
    /// <summary>
    /// Returns without drawing anything when model.bvui.bbae().zov() is true. On each axis the
    /// minor lines are drawn before the major ones, so at positions where both fall the major line
    /// is drawn last.
    /// </summary>
    internal override void Render(DrawingContext2 context) {
        ChartModel2 model = (ChartModel2)(object)cwae().agvv();
        if (model.bvui.bbae().zov()) {
            return;
        }
        AxisContext xAxis = model.bvuf;
        AxisContext yAxis = model.bvug;
        AxisContext secondaryAxis;
        // Ranges and steps are narrowed to float once and shared by the x and y calls below.
        // Vertical x-axis lines span yStart to yEnd, and horizontal y-axis lines span xStart to
        // xEnd.
        float xStart = (float)xAxis.GetStartValue();
        float xEnd = (float)xAxis.GetEndValue();
        float yStart = (float)yAxis.GetStartValue();
        float yEnd = (float)yAxis.GetEndValue();
        float secondaryStart, secondaryEnd;
        float xMinorStep = (float)xAxis.GetMinorStep().__ne79eb74d6b68de42c9fb056a();
        float yMinorStep = (float)yAxis.GetMinorStep().__ne79eb74d6b68de42c9fb056a();
        float xMajorStep = (float)xAxis.GetMajorStep().__ne79eb74d6b68de42c9fb056a();
        float yMajorStep = (float)yAxis.GetMajorStep().__ne79eb74d6b68de42c9fb056a();
        if (!xAxis.RightBounds.clek()) {
            DrawLinesAtInterval(false, xStart, xEnd, xMinorStep, yStart, yEnd, xAxis.RightBounds, model.bvui.anzv, context);
        }
        if (!xAxis.LeftBounds.clek()) {
            if (xAxis.HasOriginOverride()) {
                DrawLinesAtMajorTicks(false, xAxis, yAxis, xAxis.LeftBounds, model.bvui.anzv, context);
            } else {
                DrawLinesAtInterval(false, xStart, xEnd, xMajorStep, yStart, yEnd, xAxis.LeftBounds, model.bvui.anzv, context);
            }
        }
        if (!yAxis.RightBounds.clek()) {
            DrawLinesAtInterval(true, yStart, yEnd, yMinorStep, xStart, xEnd, yAxis.RightBounds, model.bvui.anzv, context);
        }
        if (!yAxis.LeftBounds.clek()) {
            if (yAxis.HasOriginOverride()) {
                DrawLinesAtMajorTicks(true, yAxis, xAxis, yAxis.LeftBounds, model.bvui.anzv, context);
            } else {
                DrawLinesAtInterval(true, yStart, yEnd, yMajorStep, xStart, xEnd, yAxis.LeftBounds, model.bvui.anzv, context);
            }
        }
        float secondaryMinorStep, secondaryMajorStep;
        // A secondary axis, when present, draws horizontal lines across the x range as the y axis
        // does. It uses the anzw transform instead of anzv, and its own start, end and steps.
        if (model.bvuh != null) {
            secondaryAxis = model.bvuh;
            secondaryStart = (float)secondaryAxis.GetStartValue();
            secondaryEnd = (float)secondaryAxis.GetEndValue();
            secondaryMinorStep = (float)secondaryAxis.GetMinorStep().__ne79eb74d6b68de42c9fb056a();
            secondaryMajorStep = (float)secondaryAxis.GetMajorStep().__ne79eb74d6b68de42c9fb056a();
            if (!secondaryAxis.RightBounds.clek()) {
                DrawLinesAtInterval(true, secondaryStart, secondaryEnd, secondaryMinorStep, xStart, xEnd, secondaryAxis.RightBounds, model.bvui.anzw, context);
            }
            if (!secondaryAxis.LeftBounds.clek()) {
                if (secondaryAxis.HasOriginOverride()) {
                    DrawLinesAtMajorTicks(true, secondaryAxis, xAxis, secondaryAxis.LeftBounds, model.bvui.anzw, context);
                } else {
                    DrawLinesAtInterval(true, secondaryStart, secondaryEnd, secondaryMajorStep, xStart, xEnd, secondaryAxis.LeftBounds, model.bvui.anzw, context);
                }
            }
        }
    }
    /// <summary>
    /// Draws a line across the cross range at start, start + step, and so on, up to end. A step of
    /// zero or less never terminates the loop. Each position is computed from start and the line
    /// index in double, then narrowed to float, so step error does not accumulate across lines and
    /// the line at end is kept.
    /// </summary>
    private static void DrawLinesAtInterval(bool horizontalLines, float start, float end, float step, float crossStart, float crossEnd, Pen pen, System.Numerics.Matrix3x2 transform, DrawingContext2 context) {
        System.Numerics.Vector2[] points = new System.Numerics.Vector2[2];
        // With start 0, end 10 and step 2.5, this draws five lines at 0, 2.5, 5, 7.5 and 10. If
        // start is above end, the first test fails and nothing is drawn.
        for (long index = 0; (float)(start + index * (double)step) <= end; index++) {
            float value = (float)(start + index * (double)step);
            // Both points are rewritten in full on every pass, so nothing MatrixOps.vgu leaves in
            // the shared array carries over into the next line.
            ref System.Numerics.Vector2 startForX = ref points[0];
            startForX.X = !horizontalLines ? value : crossStart;
            ref System.Numerics.Vector2 startForY = ref points[0];
            startForY.Y = !horizontalLines ? crossStart : value;
            ref System.Numerics.Vector2 endForX = ref points[1];
            endForX.X = !horizontalLines ? value : crossEnd;
            ref System.Numerics.Vector2 endForY = ref points[1];
            endForY.Y = !horizontalLines ? crossEnd : value;
            MatrixOps.vgu(in transform, points);
            context.DrawLine(pen, points[0], points[1]);
        }
    }
    /// <summary>
    /// Line positions come from enumerating the axis's major step between start and end, with 0 as
    /// the third argument, rather than from start plus multiples of a step. Each line spans
    /// crossAxis's start-to-end range, and the points are reset each pass just as in
    /// DrawLinesAtInterval.
    /// </summary>
    private static void DrawLinesAtMajorTicks(bool horizontalLines, AxisContext axis, AxisContext crossAxis, Pen pen, System.Numerics.Matrix3x2 transform, DrawingContext2 context) {
        System.Numerics.Vector2[] points;
        float value, crossStart, crossEnd;
        float start = (float)axis.GetStartValue();
        float end = (float)axis.GetEndValue();
        crossStart = (float)crossAxis.GetStartValue();
        crossEnd = (float)crossAxis.GetEndValue();
        points = new System.Numerics.Vector2[2];
        foreach (double tick in axis.GetMajorStep().__nb837a9251c36072a9ea18da8(start, end, 0)) {
            value = (float)tick;
            ref System.Numerics.Vector2 startForX = ref points[0];
            startForX.X = !horizontalLines ? value : crossStart;
            ref System.Numerics.Vector2 startForY = ref points[0];
            startForY.Y = !horizontalLines ? crossStart : value;
            ref System.Numerics.Vector2 endForX = ref points[1];
            endForX.X = !horizontalLines ? value : crossEnd;
            ref System.Numerics.Vector2 endForY = ref points[1];
            endForY.Y = !horizontalLines ? crossEnd : value;
            MatrixOps.vgu(in transform, points);
            context.DrawLine(pen, points[0], points[1]);
        }
    }
}
