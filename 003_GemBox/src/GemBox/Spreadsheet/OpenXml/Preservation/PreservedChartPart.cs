/*
 * Holds a chart part kept for preservation: four XML fragments and three optional related parts,
 * each a name hint plus a byte stream. The constructor builds the fragments once and they have no
 * setters, so code filling them works on the same instances. The related parts start null and are
 * assigned later through their setters.
 */
namespace GemBox.Spreadsheet.OpenXml.Preservation;

using System.IO;
using GemBox.OpenXml;
using GemBox.OpenXml.IO.Packaging;

internal sealed class PreservedChartPart : PreservedPartBase
{
public PreservedChartRelationshipPart? ChartStyleRelationshipPart { get; set; }
public PreservedChartRelationshipPart? ChartColorStyleRelationshipPart { get; set; }
public PreservedChartRelationshipPart? ChartDrawingRelationshipPart { get; set; }

public PreservedOpenXmlFragment ChartSpace { get; }
public PreservedOpenXmlFragment Chart { get; }
public PreservedOpenXmlFragment PlotArea { get; }
public PreservedOpenXmlFragment PlotAreaChart { get; }

public PreservedChartPart()
    {
        this.ChartSpace = new PreservedOpenXmlFragment();
        this.Chart = new PreservedOpenXmlFragment();
        this.PlotArea = new PreservedOpenXmlFragment();
        this.PlotAreaChart = new PreservedOpenXmlFragment();
    }

    internal sealed class PreservedChartRelationshipPart
    {
        public string NameHint { get; }
        public MemoryStream Stream { get; }

        public PreservedChartRelationshipPart(string nameHint, MemoryStream stream)
        {
            this.NameHint = nameHint;
            this.Stream = stream;
        }
    }
}
