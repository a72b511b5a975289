/*
 * Holds one cell format as read from a style: ids into the reader's number, alignment, font,
 * border, fill and protection tables, plus nullable Apply flags that ReadStyle sets to true for
 * each child it found.
 */
namespace GemBox.Spreadsheet.SpreadsheetML.Styles
{
    internal class SpreadsheetMLXf
    {
        public int NumberId { get; set; }
        public int AlignmentId { get; set; }
        public int FontId { get; set; }
        public int BorderId { get; set; }
        public int FillId { get; set; }
        public int ProtectionId { get; set; }
        public bool? ApplyNumber { get; set; }
        public bool? ApplyAlignment { get; set; }
        public bool? ApplyFont { get; set; }
        public bool? ApplyBorder { get; set; }
        public bool? ApplyFill { get; set; }
        public bool? ApplyProtection { get; set; }

        public int? XfId { get; set; }
        public bool? QuotePrefix { get; set; }

        /// <summary>
        /// False for a plain cell format; it is virtual so subclasses can report otherwise.
        /// </summary>
        public virtual bool IsCellStyle
        {
            get { return false; }
        }
    }
}
