/*
 * Base sampler that builds per-pixel weights and colors for a run of pixels and passes them to a
 * blend call that writes into the target row. The constructor keeps the keyframes and spread mode
 * and allocates a scratch buffer mzc from the source's bzgr value and the context policy.
 * ComputeSamples reuses mzc's two spans on every call, and ReleaseResources frees mzc once.
 */
using System;

internal abstract partial class CurveSampling : EquatableBase {

    internal abstract partial class KeyframeSampler<TPixel> : ProcessorBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {

        protected KeyframeSampler(RenderContext2 context, RenderSettings settings, ImageSource2<TPixel> source, jan[] keyframes, SpreadMode spreadMode) : base(context, settings, source) {
            myy = keyframes;
            myz = spreadMode;
            mzb = source.bzgr();
            mza = context.GetPolicy();
            mzc = new gmd<TPixel>(mza, mzb, false);
        }

        public override void ComputeSamples(Span<Single> coverage, Int32 x, Int32 y) {

            // Both spans are cut to the run length, so a run longer than mzc's buffers would fail
            // here.
            var weights = mzc.bhjx().Slice(0, coverage.Length);
            var colors = mzc.bhjy().Slice(0, coverage.Length);

            var opacity = aiwz().GetOpacity();
            // Coverage is scaled only when opacity is below 1: coverage 0.8 with opacity 0.5 gives
            // weight 0.4, while at opacity 1 the weight is the coverage itself.
            if (opacity < 1f)
                for (var i = 0; i < coverage.Length; i++) {
                    weights[i] = coverage[i] * opacity;
                    colors[i] = mze(x + i, y);
                }
            else
                for (var i = 0; i < coverage.Length; i++) {
                    weights[i] = coverage[i];
                    colors[i] = mze(x + i, y);
                }

            // The same row slice is passed as both destination and source, so the blend writes
            // over the pixels it reads.
            var target = cfii.cfrv.nyb(y).Slice(x, coverage.Length);
            cfih.__n67818085b84982304ab9570f(aiww(), target, target, colors, weights);
        }

        /// <summary>
        /// Returns the first keyframe whose bybk exceeds position, paired with the keyframe before
        /// it. A position below the first keyframe gives myy[0] twice, and a position past all of
        /// them gives the last keyframe twice; myy[0] is read first, so at least one keyframe is
        /// required.
        /// </summary>
        private (jan previous, jan next) FindKeyframes(Single position) {
            var previous = myy[0];
            var next = default(jan);
            foreach (var keyframe in myy)
                if ((next = keyframe).bybk() > position)
                    return (previous, next);
                else
                    previous = next;

            return (previous, next);
        }

        protected override void ReleaseResources(Boolean disposing) {

            // The mzd flag turns repeat calls into no-ops, so mzc is disposed at most once.
            if (mzd)
                return;

            base.ReleaseResources(disposing);

            if (disposing)
                mzc.Dispose();

            mzd = true;
        }
    }
}
