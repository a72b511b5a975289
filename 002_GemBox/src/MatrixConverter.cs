using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using Drawing = System.Windows.Media.Drawing;
using DrawingContext = System.Windows.Media.DrawingContext;
using DrawingGroup = System.Windows.Media.DrawingGroup;

internal sealed class MatrixConverter
{
    private long[][] ToJagged(long[,] matrix, int rows, int columns)
    {
        long[][] result = new long[rows][];

        for (int row = 0; row < rows; row++)
        {
            result[row] = new long[columns];

            for (int column = 0; column < columns; column++)
                result[row][column] = matrix[row, column];
        }

        return result;
    }
}
