/*
 * Fills or copies rows of unmanaged elements as parallel-style jobs over row ranges, on behalf of
 * an operation that keeps a separate target object. TryRender decides whether the target yields a
 * matching handle. FillJob writes one backdrop value into a fixed column window of every row in
 * its range. CopyJob hands its range to ajoq.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;

#pragma warning disable 1591 
#pragma warning disable 660
#pragma warning disable 661
#pragma warning disable 809
internal sealed partial class SpanFiller<T0> : OperationBase<T0> where T0 : unmanaged, IUnmanagedElement<T0>
{
    private readonly IOperationTarget target;

    public SpanFiller(IOperationContext context, IOperationTarget target, IFillTarget<T0> rendererS, FillOptions doRule)
        : base(context, rendererS, doRule)
    {
        this.target = target;
    }

    /// <summary>
    /// Returns false with no comparison when bdwb() yields null or something that is not an
    /// ITargetHandle. Otherwise the result is TargetComparer.tlb on target.bdwc().arvz() and the
    /// handle's cphq().
    /// </summary>
    private bool TryRender(out ITargetHandle help)
    {
        help = target.bdwb() as ITargetHandle;
        if (help is null)
            return false;

        return TargetComparer.tlb(target.bdwc().arvz(), help.cphq());
    }

    private readonly struct FillJob : IJob
    {
        private readonly FillOptions doRule;
        private readonly IBufferSource<T0> providerS;
        private readonly T0 visBackdrop;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public FillJob(FillOptions doRule, IBufferSource<T0> providerS, T0 visBackdrop)
        {
            this.doRule = doRule;
            this.providerS = providerS;
            this.visBackdrop = visBackdrop;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void FillRange(in JobRange reg)
        {
            // Rows run from aszh() inclusive to aszi() exclusive, so equal bounds touch no row.
            for (int aPixY = reg.aszh(); aPixY < reg.aszi(); aPixY++)
            {
                Span<T0> outlZs = providerS.cyvd.cpih(aPixY);
                // Slice takes a start and a length: start 2 with length 3 fills elements 2, 3 and
                // 4. If start plus length passes the row's end, Slice throws
                // ArgumentOutOfRangeException.
                outlZs.Slice(doRule.aael(), doRule.aaep()).Fill(visBackdrop);
            }
        }

        /// <summary>
        /// The explicit interface entry only forwards the range, so calling FillRange directly does
        /// the same work.
        /// </summary>
        void IJob.__n60e2d89e8fee7c68fcf2e6d4(in JobRange reg)
        {
            FillRange(in reg);
        }
    }

    private readonly partial struct CopyJob : IJob
    {
        private readonly FillOptions doRule;
        private readonly ICopySource<T0> lineR;
        private readonly Memory<float> pixAlph;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public CopyJob(FillOptions doRule, ICopySource<T0> lineR, Memory<float> pixAlph)
        {
            this.doRule = doRule;
            this.lineR = lineR;
            this.pixAlph = pixAlph;
        }

        /// <summary>
        /// The range is passed by reference (in) straight to ajoq, which does all of this job's
        /// work.
        /// </summary>
        void IJob.__n60e2d89e8fee7c68fcf2e6d4(in JobRange reg)
        {
            ajoq(in reg);
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 809
#pragma warning restore 661
#pragma warning restore 660
