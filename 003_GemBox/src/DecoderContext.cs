/*
 * Holds the width-by-height working buffers of a multi-stage decoding pipeline in public fields.
 * The constructor allocates every buffer and leaves OptionalLayer null. Clone gives a copy that
 * owns separate copies of some stages while sharing the rest with the original.
 */
using System;

internal sealed class DecoderContext
{
    public ProcessingMatrix OutputSignal;
    public LayerState OptionalLayer;
    public SampleLayer BlendStage;
    public PatternGridLoader FilterStage;
    public IntegerMap DelayStage;
    public Resampler ResampleStage;
    public Accumulator MainAccumulator;
    public Accumulator ScratchAccumulator;
    public Accumulator SecondScratchAccumulator;
    public ProcessingMatrix InputGate;
    public ModulatorState ModulatorSettings;
    public ProcessingMatrix StagingSignal;
    public ProcessingMatrix ReferenceSignal;
    public EnvelopeFollower Envelope;
    public ProcessingMatrix TempSignalA;
    public ProcessingMatrix TempSignalB;
    public PeakLimiter Limiter;
    public ProcessingMatrix BypassFlag;

    /// <summary>
    /// Every buffer gets the same width and height. The first ten take 2 as their third argument
    /// and the last seven take 1.
    /// </summary>
    public DecoderContext(int width, int height)
    {
        BlendStage = new SampleLayer(width, height, 2);
        FilterStage = new PatternGridLoader(width, height, 2);
        DelayStage = new IntegerMap(width, height, 2);
        ResampleStage = new Resampler(width, height, 2);
        MainAccumulator = new Accumulator(width, height, 2);
        ModulatorSettings = new ModulatorState(width, height, 2);
        InputGate = new ProcessingMatrix(width, height, 2);
        ReferenceSignal = new ProcessingMatrix(width, height, 2);
        Limiter = new PeakLimiter(width, height, 2);
        // Envelope receives MainAccumulator, so MainAccumulator must be constructed before this
        // line.
        Envelope = new EnvelopeFollower(width, height, 2, MainAccumulator);
        ScratchAccumulator = new Accumulator(width, height, 1);
        SecondScratchAccumulator = new Accumulator(width, height, 1);
        StagingSignal = new ProcessingMatrix(width, height, 1);
        TempSignalA = new ProcessingMatrix(width, height, 1);
        TempSignalB = new ProcessingMatrix(width, height, 1);
        BypassFlag = new ProcessingMatrix(width, height, 1);
        OutputSignal = new ProcessingMatrix(width, height, 1);
        BypassFlag.SetDefaultValue(false);
    }

    /// <summary>
    /// Starts with a memberwise copy, then replaces six stages, plus OptionalLayer when set, with
    /// their own clones. All other fields, including Envelope, Limiter, the scratch accumulators
    /// and the single-argument matrices, remain the same objects as in the original.
    /// </summary>
    public DecoderContext Clone()
    {
        DecoderContext a;

        try
        {
            a = (DecoderContext)this.ShallowCopy();
        }
        catch (Exception)
        {
            // Any failure of the memberwise copy is rethrown as InvalidOperationException with a
            // message from the string table.
            throw new InvalidOperationException(StringTable.GetLabel(-535671421));
        }

        a.BlendStage = (SampleLayer)BlendStage.Clone();
        a.FilterStage = (PatternGridLoader)FilterStage.Clone();
        a.DelayStage = (IntegerMap)DelayStage.Clone();
        a.ResampleStage = (Resampler)ResampleStage.Clone();
        a.MainAccumulator = (Accumulator)MainAccumulator.Clone();
        a.ModulatorSettings = (ModulatorState)ModulatorSettings.Clone();

        // OptionalLayer is never assigned here, so it may be null; the copy then keeps null.
        if (OptionalLayer != null)
        {
            a.OptionalLayer = (LayerState)OptionalLayer.Clone();
        }

        return a;
    }

    public object ShallowCopy()
    {
        return MemberwiseClone();
    }
}
