/*
 * Keeps the string values of a worksheet's cells in one growing StringBuilder, where each value is
 * found by its start index and length. Callers report stored and dropped lengths, and a drop marks
 * the cache for cleanup. The next stored length then decides whether to rebuild the cache. A
 * rebuild copies only the strings still referenced by shared-string cells into a fresh builder and
 * repoints those cells.
 */
#region Imports

using System.Text;

#endregion

namespace GemBox.Spreadsheet
{
    internal class StringCache
    {
        ExcelWorksheet parentWorksheet;
        StringBuilder cellStringCache = new StringBuilder();
        int cellStringCacheLength = 0;
        int removedCellStringCacheLength = 0;
        bool needsCleanup;

        internal StringCache(ExcelWorksheet parentWorksheet)
        {
            this.parentWorksheet = parentWorksheet;
        }

        #region Methods

        //returns a string index in cahced data
        public int AddCellStringValue(string value)
        {
            // The new value starts where the text currently ends; nothing is reused, so replaced
            // values stay in the builder until a cleanup.
            int stringIndex = cellStringCache.Length;
            cellStringCache.Append(value);
            return stringIndex;
        }

        public string GetCellStringValue(int index, int length)
        {
            return cellStringCache.ToString(index, length);
        }

        public void IncrementCellStringCacheLength(int length)
        {
            cellStringCacheLength += length;

            if (needsCleanup)
            {
                // Rebuilds only when capacity exceeds 2 MB and dropped text exceeds half the live
                // text, e.g. 600000 dropped against 1000000 live. The flag is cleared either way,
                // so another drop is needed before the next check.
                if (cellStringCache.Capacity > 1024 * 1024 * 2 && removedCellStringCacheLength > cellStringCacheLength / 2)  //2 MB
                    CellStringCacheCleanup();

                needsCleanup = false;
            }
        }

        public void DecrementCellStringCacheLength(int length)
        {
            removedCellStringCacheLength += length;

            if (!needsCleanup)
                needsCleanup = true;
        }

        void CellStringCacheCleanup()
        {
            StringBuilder oldCellStringCache = this.cellStringCache;
            this.cellStringCache = new StringBuilder();
            this.cellStringCacheLength = 0;
            this.removedCellStringCacheLength = 0;

            foreach (ExcelRow row in parentWorksheet.Rows)
            {
                foreach (ExcelCell cell in row.AllocatedCells)
                {
                    ExcelCellData cellData = cell.DataHandler.Get();

                    if (cellData != null && cellData.CellType == ExcelCellDataType.StringShared)
                    {
                        ExcelLightCellData lightCellData = (ExcelLightCellData)cellData;
                        if (lightCellData.HasStringValueInternal)
                        {
                            int index;
                            int length;
                            lightCellData.GetStringValueInternal(out index, out length);

                            string value = oldCellStringCache.ToString(index, length);
                            int newIndex = AddCellStringValue(value);

                            lightCellData.SetStringValueInternal(parentWorksheet, newIndex, value.Length);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
