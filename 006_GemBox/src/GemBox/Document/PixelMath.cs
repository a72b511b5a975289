/*
 * Geometry for the seven passes of PNG Adam7 interlacing. Four tables hold each pass's starting
 * column and row and the step between them, and the methods compute how many columns or rows a
 * given pass covers for an image size.
 */
namespace GemBox.Document
{
    internal static class PixelMath
    {
        public static readonly int[] ColumnIncrements = {8, 8, 4, 4, 2, 2, 1};
        public static readonly int[] ColumnStarts = {0, 4, 0, 2, 0, 1, 0};
        public static readonly int[] RowStarts = {0, 0, 4, 0, 2, 0, 1};
        public static readonly int[] RowIncrements = {8, 8, 8, 4, 4, 2, 2};

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static int GetPassWidth(int width,
                                       int passNumber)
        {
            // This is a ceiling division of the columns left after the pass start. With width 10:
            // pass 0 gives (10+7)/8 = 2 (columns 0 and 8), and pass 1 gives (10+8-1-4)/8 = 1
            // (column 4).
            return (width + ColumnIncrements[passNumber] - 1 - ColumnStarts[passNumber]) / ColumnIncrements[passNumber];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static int GetPassHeight(int height,
                                        int passNumber)
        {
            // This works the same way for rows. With height 5, pass 2 (start 4, step 8) gives
            // (5+7-4)/8 = 1.
            return (height + RowIncrements[passNumber] - 1 - RowStarts[passNumber]) / RowIncrements[passNumber];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public static int GetRowBytes(int height,
                                      int passNumber)
        {
            switch (passNumber)
            {
                case 0:
                    return (height + 7) / 8;
                case 1:
                    return (height + 3) / 8;
                case 2:
                    return (height + 3) / 4;
                case 3:
                    return (height + 1) / 4;
                case 4:
                    return (height + 1) / 2;
                case 5:
                    return height / 2;
                case 6:
                    return height;
                default:
                    throw new System.ArgumentException($"Invalid pass number {passNumber}");
            }
        }
    }
}
