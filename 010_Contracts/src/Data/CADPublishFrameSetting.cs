using System.ComponentModel;

namespace Contracts.Data
{
    /// <summary>
    /// Description for CADPublish FrameSetting
    /// </summary>
    public enum CADPublishFrameSetting
    {
        /// <summary>
        /// Hide and do not plot
        /// </summary>
        [Description("Do not display or plot")]
        DoNotDisplayOrPlot = 0,
        /// <summary>
        /// Display and plot
        /// </summary>
        [Description("Display and plot")]
        DisplayAndPlot = 1,
        /// <summary>
        /// Display but do not plot
        /// </summary>
        [Description("Display but do not plot")]
        DisplayDoNotPlot,
        /// <summary>
        /// Display and plot as in drawing
        /// </summary>
        [Description("Use setting in file")]
        UseFileSetting
    }
}
