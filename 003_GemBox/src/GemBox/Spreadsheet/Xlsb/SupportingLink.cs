using System.Collections.Generic;
using GemBox.Spreadsheet.Xlsb.Records;


namespace GemBox.Spreadsheet.Xlsb
{
    /// <summary>
    /// Pairs one supporting-link record with the placeholder-name records gathered under it. The
    /// list starts empty and is filled by callers.
    /// </summary>
    internal class SupportingLink
    {
        #region Properties

        public Record SupRecord { get; }

        public IList<BrtPlaceholderName> PlaceholderNames { get; } = new List<BrtPlaceholderName>();

        public SupportingLink(Record supRecord)
        {
            this.SupRecord = supRecord;
        }

        #endregion
    }
}
