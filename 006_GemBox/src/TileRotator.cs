/*
 * Renders image tiles with a rotation brush, copying pixel buffers between chunks with row or
 * block jobs that ArrayMarshal runs over the source chunk's context. RenderPair first tries
 * TryRotate and falls back to the base renderer. ApplyRotation resets the image's stored
 * orientation and then hands over to the base only when the brush angle is not a whole turn. Each
 * job reads from a source buffer and writes into a destination buffer; all but HalfTurnJob skip
 * destination positions outside their clip context.
 */
using System;

internal sealed partial class TileRotator<T> : GridRenderer<T> where T : unmanaged, IPixel<T>
{
    public TileRotator(ExecutionSettings element, RotationBrush properties, Image<T> parent, Context span)
        : base(element, properties, parent, span)
    {
        // Kept as given; it is normalised only when ApplyRotation checks it.
        rotationAngle = properties.GetRotation();
    }

    protected override void RenderPair(Chunk<T> first, Chunk<T> second)
    {
        if (TryRotate(first, second, Configuration))
            return;

        base.RenderPair(first, second);
    }

    protected override void ApplyRotation(Image<T> parent)
    {
        EncodingOptions image = parent.GetMetadata().GetEncodingOptions();

        // Images without encoding options are left untouched, and so is any angle that normalises
        // to 0, such as 360 or -720.
        if (image == null)
            return;

        if (Math.Abs(NormalizeAngle(rotationAngle)) < Tolerances.Epsilon)
            return;

        // The orientation is reset to the default before the base rotation runs.
        image.SetOrientation(CodeBase.DefaultOrientation());
        base.ApplyRotation(parent);
    }

    private static float NormalizeAngle(float rotationAngle)
    {
        // The C# remainder keeps the sign, so -90 stays -90 and the loop adds 360 to give 270; 450
        // becomes 90 and -720 becomes 0.
        rotationAngle %= 360;
        for (; rotationAngle < 0; rotationAngle += 360)
        { }

        return rotationAngle;
    }

    private void RunHalfTurn(Chunk<T> unskewedElementMatrix, Chunk<T> flippedElementMatrix, ExecutionSettings destination)
    {
        // Row job over the source's rows; each source row lands reversed in the mirrored
        // destination row.
        HalfTurnJob h = new HalfTurnJob(unskewedElementMatrix.GetWidth(), unskewedElementMatrix.GetHeight(), unskewedElementMatrix.Buffer, flippedElementMatrix.Buffer);
        ArrayMarshal.ForEachRow(destination, unskewedElementMatrix.GetContext(), h);
    }

    private void RunQuarterTurn(Chunk<T> unskewedElementMatrix, Chunk<T> flippedElementMatrix, ExecutionSettings destination)
    {
        // Block job, passed by in reference to ForEachBlock.
        QuarterTurnJob h = new QuarterTurnJob(flippedElementMatrix.GetContext(), unskewedElementMatrix.GetWidth(), unskewedElementMatrix.GetHeight(), unskewedElementMatrix.Buffer, flippedElementMatrix.Buffer);
        ArrayMarshal.ForEachBlock(destination, unskewedElementMatrix.GetContext(), in h);
    }

    private void RunFlipRows(Chunk<T> unskewedElementMatrix, Chunk<T> flippedElementMatrix, ExecutionSettings destination)
    {
        // Row job that writes each source row into the vertically mirrored destination row.
        FlipRowsJob h = new FlipRowsJob(flippedElementMatrix.GetContext(), unskewedElementMatrix.GetWidth(), unskewedElementMatrix.GetHeight(), unskewedElementMatrix.Buffer, flippedElementMatrix.Buffer);
        ArrayMarshal.ForEachRow(destination, unskewedElementMatrix.GetContext(), h);
    }

    private readonly partial struct QuarterTurnJob : IBlockWriter
    {
        /// <summary>
        /// Copies source rows into the destination with the column order reversed and the row index
        /// kept, writing only positions that the clip contains.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public QuarterTurnJob(Context span, int columns, int rows, ImageBuffer<T> source, ImageBuffer<T> destination)
        {
            clip = span;
            columnCount = columns;
            rowCount = rows;
            sourceBuffer = source;
            destinationBuffer = destination;   
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void CopyRotatedBlock(in BlockRange segment)
        {
            for (int i = segment.Start(); i < segment.End(); i++)
            {
                int destRowIndex, destColIndex, srcColIndex;

                System.Span<T> srcRow = sourceBuffer.GetRow(i);
                for (int j = 0; j < columnCount; j++)
                {
                    // The two row steps cancel: with rowCount 4 and i 1 the first gives 2 and the
                    // second gives 1 again, so the destination row equals the source row.
                    destRowIndex = rowCount - i - 1;
                    destRowIndex = rowCount - destRowIndex - 1;
                    // Column j goes to columnCount - j - 1: with 5 columns, column 0 lands in
                    // column 4.
                    srcColIndex = columnCount - j - 1;

                    // Only positions inside the clip are written; the rest of the destination
                    // keeps its pixels.
                    if (clip.Contains(destRowIndex, srcColIndex))
                    {
                        destinationBuffer[destRowIndex, srcColIndex] = srcRow[j];
                    }
                }
            }
        }

        /// <summary>
        /// Entry point used by ForEachBlock; it forwards the block range unchanged.
        /// </summary>
        void IBlockWriter.Execute(in BlockRange segment)
        {
            CopyRotatedBlock(in segment);
        }
    }

    private readonly partial struct FlipRowsJob : IJob
    {
        /// <summary>
        /// Copies source row i to destination row rowCount - i - 1 with columns unchanged, so with
        /// 4 rows, row 0 lands in row 3; only clip positions are written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public FlipRowsJob(Context span, int columns, int rows, ImageBuffer<T> source, ImageBuffer<T> destination)
        {
            clip = span;
            columnCount = columns;
            rowCount = rows;
            sourceBuffer = source;
            destinationBuffer = destination;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Execute(int i)
        {
            System.Span<T> srcRow = sourceBuffer.GetRow(i);

            int destRowIndex = rowCount - i - 1;
            for (int j = 0; j < columnCount; j++)
            {
               
                if (clip.Contains(destRowIndex, j))
                {
                    destinationBuffer[destRowIndex, j] = srcRow[j];
                }
            }
        }
    }

    private readonly partial struct HalfTurnJob : IJob
    {
        /// <summary>
        /// Copies row i reversed into row rowCount - i - 1, which turns the image by 180 degrees:
        /// with 2 rows and 3 columns, pixel (0,0) lands at (1,2). No clip is checked, so the
        /// destination needs at least the source's rows and columns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public HalfTurnJob(int columns, int rows, ImageBuffer<T> source, ImageBuffer<T> destination)
        {
            columnCount = columns;
            rowCount = rows;
            sourceBuffer = source;
            destinationBuffer = destination;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Execute(int i)
        {
            System.Span<T> srcRow = sourceBuffer.GetRow(i);
            System.Span<T> dstRow = destinationBuffer.GetRow(rowCount - i - 1);
            for (int j = 0; j < columnCount; j++)
            {
                dstRow[columnCount - j - 1] = srcRow[j];
            }
        }
    }

}
