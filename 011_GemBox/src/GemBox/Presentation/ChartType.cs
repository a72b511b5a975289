/*
 * Nine public chart kinds; Column, numbered zero, is the enum's default value.
 */
namespace GemBox.Presentation
{
    public enum ChartType
    {
        Column,

        Bar,

        Line,

        Area,

        Pie,

        Combo,

        Scatter,

        Doughnut,

        Radar,
    }
}
