/*
 * Widget kinds: pie, bar and line charts, progress bar, data table, file check-outs.
 */
namespace Contracts.Data
{
    public enum WidgetType
    {
        PieChart,
        BarChart,
        LineChart,
        ProgressBar,
        DataTable,
        FileCheckOuts
    }
}
