/*
 * Maps each of three din statuses to a display label and a tooltip, both taken from StringTable.
 * Indexing with a status that is not among the three throws KeyNotFoundException.
 */
using System.Collections.Generic;

internal static class StatusLabels
{
    public static readonly IDictionary<din, StatusLabel> LabelsByStatus = new Dictionary<din, StatusLabel> {
        { din.Approved, new StatusLabel(StringTable.GetLabel(-535779689), StringTable.GetLabel(-535779618)) },
        { din.Created, new StatusLabel(StringTable.GetLabel(-535779589), StringTable.GetLabel(-535779838)) },
        { din.CreatedAndApproved, new StatusLabel(StringTable.GetLabel(-535779794), StringTable.GetLabel(-535779725)) }
    };

    internal sealed class StatusLabel
    {
        private readonly string label;
        private readonly string tooltip;

        /// <summary>
        /// displayName becomes the label and value becomes the tooltip.
        /// </summary>
        public StatusLabel(string displayName, string value)
        {
            this.label = displayName;
            this.tooltip = value;
        }

        public string GetLabel()
        {
            return this.label;
        }

        public string GetTooltip()
        {
            return this.tooltip;
        }
    }
}
