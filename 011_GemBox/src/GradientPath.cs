/*
 * Models a PDF stitching function stored in a dictionary. It splits a single input range into
 * segments, and each segment is handled by its own sub-function. The static constructor builds the
 * array keys and registers a factory for existing dictionaries, and the setters store lists under
 * those keys. Initialize checks that the stored lists agree in length. CreateEvaluator then builds
 * a SegmentSet that finds the segment for an input, remaps the input and evaluates that segment's
 * sub-function.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class GradientPath: Colorant
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName FunctionsKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName BoundsKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName EncodeKey;

    static GradientPath()
    {
        FunctionsKey = new VersionedName(StringTable.bvwc(-1061112516), PdfObjectType.Array, 105, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
        BoundsKey = new VersionedName(StringTable.bvwc(-1061110624), PdfObjectType.Array, 105, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
        EncodeKey = new VersionedName(StringTable.bvwc(-1061112805), PdfObjectType.Array, 105, PdfVersion.PDF_1_0, ReferenceFlags.Required, null);
        // Gives ObjectSource.tnn a factory that wraps an already parsed dictionary through the
        // private constructor.
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<GradientPath>(dictionary => new GradientPath(dictionary)));
    }

    private GradientPath(PdfDictionary dictionary)
        : base(dictionary)
    {
    }

    public GradientPath() : this(PdfDictionary.bikb(0))
    {
        // Every key receives an empty list, so each required entry exists in the dictionary from
        // the start.
        this.SetFormat(InterpolationKind.Stitching);
        base.SetBounds(new PointList());
        this.SetFunctions(new Functions2());
        this.SetBounds(new NumberSeries());
        this.SetEncode(new PointList());
    }

    [SpecialName]
    public override InterpolationKind __nacef5c4fba9bd2f02cbddc90()
    {
        return InterpolationKind.Stitching;
    }

    public void SetFunctions(IList<Colorant> commands)
    {
        if (commands == null)
        {
            throw new ArgumentNullException(StringTable.bvwc(-1061112564));
        }

        this.bign.bikz(FunctionsKey, Functions2.uek(commands).uei.blgy(false));
    }

    public void SetBounds(IList<double> pattern)
    {
        if (pattern == null)
        {
            throw new ArgumentNullException(StringTable.bvwc(-1061112569));
        }

        this.bign.bikz(BoundsKey, NumberSeries.FromList(pattern).Items.blgy(false));
    }

    public void SetEncode(PointList value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(StringTable.bvwc(-1061112550));
        }

        this.bign.bikz(EncodeKey, value.storage.blgy(false));
    }

    [SpecialName]
    internal override int GetLength()
    {
        // Uses the OptionalBounds count when present. Otherwise it takes the first sub-function's
        // length, and it throws when there are no sub-functions at all.
        return OptionalBounds?.Count
            ?? (this.bdmw().FirstOrDefault()
            ?? throw new InvalidOperationException(StringTable.bvwc(-1061112467))).GetLength();
    }

    internal override void Initialize()
    {
        // Checks run in order: bigt must hold exactly one entry, bdmy one fewer than the
        // sub-functions, and bdna as many. With three sub-functions, bdmy needs two entries and
        // bdna three.
        if (this.bigt().Count != 1)
        {
            throw new InvalidOperationException(DiagnosticMessages.DescribeStride(1, this.bigt().Count));
        }

        IList<Colorant> bigCommands = this.bdmw();
        int commandCount = bigCommands.Count;

        if (this.bdmy().Count != commandCount - 1)
        {
            throw new InvalidOperationException(DiagnosticMessages.DescribeBounds(commandCount - 1, this.bdmy().Count));
        }

        if (this.bdna().Count != commandCount)
        {
            throw new InvalidOperationException(DiagnosticMessages.DescribeLimit(commandCount, this.bdna().Count));
        }

        int segmentCount = this.GetLength();

        // Every sub-function must report this function's own length, so whichever segment is
        // chosen yields the same length.
        for (int i = 0; i < bigCommands.Count; i++)
        {
            int commandSegmentCount = bigCommands[i].GetLength();

            if (commandSegmentCount != segmentCount)
            {
                throw new InvalidOperationException(DiagnosticMessages.DescribeCoordinates(segmentCount, commandSegmentCount));
            }
        }
    }

    private protected override VectorOperation CreateEvaluator()
    {
        // Validation runs before each evaluator is built, so inconsistent lists throw here rather
        // than during evaluation.
        this.Initialize();
        return new SegmentSet(this);
    }

    private sealed partial class SegmentSet: Colorant.EvaluatorBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly VectorOperation[] functions;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly BlendMode3[] bounds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LinearMapping[] encoders;

        /// <summary>
        /// Follows the NotNullWhen(true) contract: a true return means failure with error set, and
        /// false means success with error null.
        /// </summary>
        internal override bool __n12ceb52edef2ecdee23ddbc2(Span<double> inputs, Span<double> outputs, [NotNullWhen(true)] out Exception? error)
        {
            if (this.ValidateOneInput(inputs, outputs, out error))
            {
                return true;
            }

            ref double segmentT = ref inputs[0];
            // The input is adjusted in place through input.klm before the search, so the segment
            // is chosen from the adjusted value.
            this.input.klm(ref segmentT);

            int segmentIndex = ckg.afpf<BlendMode3, double>(this.bounds, in segmentT, GradientPath.BoundComparer.GetInstance());

            if (segmentIndex < 0)
            {
                // A negative search result falls back to the last segment. Under BoundComparer's
                // half-open rule, a value equal to the last interval's kll matches no interval.
                segmentIndex = this.bounds.Length - 1;
            }

            // The encoder remaps the value in place, and the chosen sub-function then reads it
            // from inputs[0], which segmentT refers to.
            this.encoders[segmentIndex].Map(ref segmentT);

            if (this.functions[segmentIndex].__n12ceb52edef2ecdee23ddbc2(inputs, outputs, out error))
            {
                return true;
            }

            error = null;
            return false;
        }
    }

    private sealed class BoundComparer: IPairComparer<BlendMode3, double>
    {
        private static BoundComparer instance;

        public BoundComparer()
        {
        }

        public static BoundComparer GetInstance()
        {
            // The comparer is created on first use and reused after that.
            return instance ?? (instance = new BoundComparer());
        }

        /// <summary>
        /// Returns 1 when klk lies above the value, -1 when kll is at or below it, and 0 otherwise,
        /// so a match means klk &lt;= t &lt; kll. For an interval from 0.2 to 0.5, the value 0.2
        /// matches and 0.5 gives -1.
        /// </summary>
        public int CompareBounds(in BlendMode3 bezierHit, in double segmentT)
        {
            if (bezierHit.klk() > segmentT)
            {
                return 1;
            }
            else if (bezierHit.kll() <= segmentT)
            {
                return -1;
            }

            return 0;
        }

        int IPairComparer<BlendMode3, double>.Compare(in BlendMode3 bezierHit, in double segmentT)
        {
            return this.CompareBounds(in bezierHit, in segmentT);
        }
    }
}
