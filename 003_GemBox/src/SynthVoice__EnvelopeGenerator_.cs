/*
 * Adds an envelope's contribution to one channel's pooled buffer, sample by sample. Render fills
 * two scratch spans from the SampleBuffer that the constructor allocates: levels from the incoming
 * samples and values from aymc. It then gives both to SampleMixer, along with a slice of the
 * channel buffer. Dispose releases the scratch buffer. FindSegment picks the pair of curve points
 * that surround a position.
 */
using System;
using System.Reflection;

internal abstract partial class SynthVoice : ProcessorBase
{
    [DefaultMember("Item")]
    internal abstract partial class EnvelopeGenerator<T0> : BufferedProcessor<T0> where T0 : unmanaged, IBufferElement<T0>
    {
        protected EnvelopeGenerator(IRenderContext context, IVoiceParams voiceParams, DrawItem<T0> item, CurvePoint[] points, CurveSettings settings)
            : base(context, voiceParams, item)
        {
            this.points = points;
            this.settings = settings;
            layout = item.bnue();
            workspace = context.apup();
            buffers = new SampleBuffer<T0>(workspace, layout, false);
        }

        public override void Render(Span<float> samples, int offset, int channel)
        {
            // Both scratch spans are cut to samples.Length, so the buffers must be at least that
            // long or Slice throws.
            Span<float> levels = buffers.bgab().Slice(0, samples.Length);
            Span<T0> span = buffers.bgac();
            Span<T0> values = span.Slice(0, samples.Length);
            float num = bmxj().azks();
            // Only factors below 1 scale the levels: 0.5 halves each sample, while 1 or 2 copy
            // samples unchanged.
            if (num < 1f)
            {
                for (int i = 0; i < samples.Length; i++)
                {
                    levels[i] = samples[i] * num;
                    values[i] = aymc(offset + i, channel);
                }
            }
            else
            {
                for (int j = 0; j < samples.Length; j++)
                {
                    levels[j] = samples[j];
                    values[j] = aymc(offset + j, channel);
                }
            }
            span = BufferPools.cext.bwdk(channel);
            Span<T0> target = span.Slice(offset, samples.Length);
            // The target slice is both destination and source, so the mix happens in place.
            SampleMixer.ayiz(bmxg(), target, (ReadOnlySpan<T0>)target, (ReadOnlySpan<T0>)values, (ReadOnlySpan<float>)levels);
        }

        protected override void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls harmless, so buffers is disposed at most
            // once.
            if (disposed)
            {
                return;
            }
            base.Dispose(disposing);
            if (disposing)
            {
                buffers.Dispose();
            }
            disposed = true;
        }

        private (CurvePoint, CurvePoint) FindSegment(float position)
        {
            // An empty points array throws here.
            CurvePoint item = points[0];
            CurvePoint item2 = default(CurvePoint);
            CurvePoint[] array = points;
            foreach (CurvePoint item3 in array)
            {
                item2 = item3;
                if (item3.voj() > position)
                {
                    break;
                }
                item = item2;
            }
            // If the first point already exceeds position, both items are the first point. If no
            // point exceeds it, both are the last point.
            return (item, item2);
        }
    }
}
