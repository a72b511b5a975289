/*
 * For each row of a block, converts the source pixels to Vector4, sets the W component to 1 on a
 * leading run of vectors, and converts the row back into the same source span. ProcessBlock
 * derives the area from bgkz and the source's osq, wraps the configuration, source rows and area
 * in an AlphaOneFiller, and hands it with that area to byq.aehx. The filler is a readonly struct
 * passed by in, so its three fields are fixed for the whole block.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed partial class VectorBlockProcessor<T> : FilterBase<T> where T : unmanaged, IElement<T>
{
    #region Constructors

    public VectorBlockProcessor(FilterContext imageProcessingConfiguration, FrameState<T> source, FilterOptions sourceRectangle) :
        base(imageProcessingConfiguration, source, sourceRectangle)
    { }

    #endregion

    #region Methods

    protected override void ProcessBlock(Channel<T> sourceBase)
    {
        FilterOptions fromSource = FilterOptions.akdm(this.bgkz(), sourceBase.osq());
        var operation = new AlphaOneFiller(this.cfzt, sourceBase.cfqf, fromSource);
        byq.aehx<AlphaOneFiller, Vector4>(this.cfzt, fromSource, in operation);
    }

    private readonly partial struct AlphaOneFiller : eaq<Vector4>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AlphaOneFiller(
            FilterContext configuration,
            PixelRowSource<T> source,
            FilterOptions fromSource)
        {
            this.aswx = configuration;
            this.aswy = source;
            this.aswz = fromSource;
        }

        // Pixel Row
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ProcessRange(int y, Span<Vector4> row)
        {
            // The source row is sliced from akct(); only row.Length elements feed the conversion
            // into Vector4, while the write-back below receives the whole remaining span.
            Span<T> span = this.aswy.xuu(y).Slice(this.aswz.akct());
            TransformDispatcher<T>.cgan.__n5cf6353be46aa0f2496f9a79(
                this.aswx,
                span.Slice(0, row.Length),
                row,
                cqk.Scale);

            ref Vector4 vector4StartRef = ref MemoryMarshal.GetReference(row);

            // Unsafe.Add does no bounds check, so this loop relies on akcx() being no more than
            // row.Length.
            for (int xAligned = 0; xAligned < this.aswz.akcx(); xAligned++)
            {
                Unsafe.Add(ref vector4StartRef, xAligned).W = 1F;
            }

            // The modified vectors are converted back with the same cqk.Scale mode used to read
            // them.
            TransformDispatcher<T>.cgan.__nbfa19739957495ec09863df1(
                this.aswx,
                row,
                span,
                cqk.Scale);
        }
    }

    #endregion
}
