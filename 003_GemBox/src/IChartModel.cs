using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;


internal interface IChartModel
{
    TextRunCollection GetLegend();

    AxisCollection GetAxes();

    GlyphRun3 GetSeriesAt(int index);

    Boundary GetBoundaryAt(int index);
}
