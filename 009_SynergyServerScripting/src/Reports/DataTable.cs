using System.Drawing;
using System.Reflection;

namespace SynergyServerScripting.Reports
{
    /// <summary>
    /// Settings of the data table that Graph.SaveToBitmap draws beside the chart when Visible is set.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class DataTable
    {
        public bool Visible { get; set; } = false;

        /// <summary>
        /// Share of the bitmap given to the table, between 0 and 1.
        /// </summary>
        public float TableRatio { get; set; } = 0.3f;

        public string Title { get; set; } = "";
        public Font TitleFont { get; set; } = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold);
        public Color TitleBackgroundColour { get; set; } = Color.SteelBlue;
        public Color TitleForegroundColour { get; set; } = Color.White;

        public Font LabelTextFont { get; set; } = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
        public Color LabelColour { get; set; } = Color.Black;

        public Font DataTextFont { get; set; } = new Font(FontFamily.GenericSansSerif, 10);
        public Color DataColour { get; set; } = Color.Black;

        public Pen BorderPen { get; set; } = new Pen(Color.Gray, 1);
    }
}
