/*
 * Holds a cell style's border settings as five-slot arrays of color, color index and line style,
 * plus flags for which borders are used. Hashing and equality are passed to static helpers on
 * CellStyleData, so two instances with the same contents count as equal and share a hash code.
 */
using System.Drawing;

namespace GemBox.Spreadsheet
{
    internal class BordersData
    {

        #region Fields (4)
 
        public Color[] BorderColor;
        /// <summary>
        /// Each of the five slots starts at -1. Neither constructor changes this array, so the
        /// value stays as set here unless other code assigns it.
        /// </summary>
        public int[] BorderColorIndex = new int[] { -1, -1, -1, -1, -1 };
        public LineStyle[] BorderStyle;
        public MultipleBorders BordersUsed;
 
        #endregion Fields 
 
        #region Constructors (2)
 
        public BordersData()
        {
            // The default has all five colors black, all styles at the enum's default value and no
            // borders marked as used.
            this.BorderColor = new Color[] { 
                Color.Black, Color.Black, Color.Black, Color.Black, Color.Black};
            this.BorderStyle = new LineStyle[5];
            this.BordersUsed = MultipleBorders.None;
        }

        /// <summary>
        /// Stores the given arrays as references without copying them, so later changes made
        /// through the caller's arrays show up in this instance.
        /// </summary>
        public BordersData(Color[] borderColor, LineStyle[] borderStyle, MultipleBorders bordersUsed)
        {
            this.BorderColor = borderColor;
            this.BorderStyle = borderStyle;
            this.BordersUsed = bordersUsed;
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (2) 

        public override int GetHashCode()
        {
            return CellStyleData.GetBordersHashCode(
                this.BorderColor, this.BorderStyle, this.BordersUsed);
        }

        public override bool Equals(object obj)
        {
            // Passes the other instance's values first and this one's second to
            // CellStyleData.AreBordersEqual.
            BordersData other = (BordersData)obj;
            return CellStyleData.AreBordersEqual(
                other.BorderColor, other.BorderStyle, other.BordersUsed,
                this.BorderColor, this.BorderStyle, this.BordersUsed);
        }

        #endregion Methods 
    }
}
