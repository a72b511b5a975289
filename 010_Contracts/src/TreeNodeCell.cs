/*
 * One non-tree cell of a row, rendered as text or a progress bar.
 */
namespace Contracts
{
    public class TreeNodeCell
    {
        public TreeCellType CellType;
        public string CellValue;

        /// <summary>
        /// Defaults to text.
        /// </summary>
        public TreeNodeCell(string value)
        {
            CellValue = value;
            CellType = TreeCellType.Text;
        }

        public TreeNodeCell(string value, TreeCellType type)
        {
            CellValue = value;
            CellType = type;
        }
    }
}
