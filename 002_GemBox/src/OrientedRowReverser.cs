/*
 * Applies an orientation-dependent step to each row batch. The orientation is read anew on every
 * call: horizontal builds a per-row action that Dispatcher.rcg runs, vertical hands the batch's
 * bpym to uie, and any other value does nothing.
 */
using System;

internal sealed partial class OrientedRowReverser<T> : SpanProcessorBase<T> where T : unmanaged, IBlittable<T>
{
    public OrientedRowReverser(LayoutContext context, OrientationProvider orientationProvider, SpanSource<T> source, RenderOptions options) :
        base(context, source, options)
    {
       // The provider is stored rather than queried here, so orientation is checked per
       // ApplyOrientation call.
       uid = orientationProvider;
    }

    protected override void ApplyOrientation(RowBatch<T> measurement)
    {
        Orientation orientation = uid.bhgl();
        if (orientation == Orientation.Horizontal)
        {
            ReverseRows(measurement, bqbw);
        }
        else if (orientation == Orientation.Vertical)
        {
            uie(measurement.bpym, bqbw);
        }
    }
    private void ReverseRows(RowBatch<T> measurement, LayoutContext context)
    {
        ReverseRowAction action = new ReverseRowAction(measurement.bpym);
        // The readonly struct goes by in reference, paired with measurement.obm().
        Dispatcher.rcg<ReverseRowAction>(context, measurement.obm(), in action);
    }
    private readonly partial struct ReverseRowAction : IRowAction
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ReverseRowAction(Grid<T> row)
        {
            uig = row;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void ReverseRow(int cellIndex)
        {
            // Reverses whatever uig.lmv returns for the index supplied by the caller of this
            // IRowAction.
            uig.lmv(cellIndex).Reverse();
        }
    }
}
