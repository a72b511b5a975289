/*
 * Models a PDF stitching function that splits a one-input domain into subdomains, each handled by
 * its own child function. The static constructor defines the array keys and registers a factory so
 * dictionaries can be wrapped as this type. The public constructor starts from a new indirect
 * dictionary with empty arrays. Validate checks array sizes and output counts, and CreateEvaluator
 * runs it before building a StitchingEvaluator. Evaluation clamps the input, finds its subdomain
 * by binary search, remaps the value and delegates to that subdomain's evaluator.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

internal sealed partial class StitchingFunction : FunctionItem
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor FunctionsKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor BoundsKey;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor EncodeKey;

    static StitchingFunction()
    {
        FunctionsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864724474), PdfObjectType2.Array, 105, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        BoundsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864721779), PdfObjectType2.Array, 105, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        EncodeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864724113), PdfObjectType2.Array, 105, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
        DataSource2.Register(TypeFactory.Create<StitchingFunction>(dictionary => new StitchingFunction(dictionary)));
    }

    private StitchingFunction(PdfDictionary dictionary) : base(dictionary)
    {
    }

    /// <summary>
    /// Domain, functions, bounds and encode start empty, so Validate fails until a one-entry domain
    /// and matching arrays are set.
    /// </summary>
    public StitchingFunction() : this(PdfDictionary.CreateIndirect(0))
    {
        SetFunctionType(FunctionType.Stitching);
        SetDomain(new PointList2());
        SetFunctions(new ListHelper());
        SetBounds(new DoubleVector());
        SetEncode(new PointList2());
    }

    public override FunctionType GetFunctionType() => FunctionType.Stitching;

    public void SetFunctions(IList<FunctionItem> functions)
    {
        if (functions == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1864724362));
        Dictionary.SetInheritableValue(FunctionsKey, ListHelper.FromList(functions).Items.ToObject(false));
    }

    public void SetBounds(IList<double> bounds)
    {
        if (bounds == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1864724357));
        Dictionary.SetInheritableValue(BoundsKey, DoubleVector.FromList(bounds).Items.ToObject(false));
    }

    public void SetEncode(PointList2 encode)
    {
        if (encode == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1864724384));
        Dictionary.SetInheritableValue(EncodeKey, encode.Items.ToObject(false));
    }

    /// <summary>
    /// Uses the Range count when a range is present, otherwise the first child's output count; with
    /// neither, it throws.
    /// </summary>
    internal override int GetOutputCount()
    {
        return Range?.Count ?? (GetFunctions().FirstOrDefault() ?? throw new InvalidOperationException(ResourceStrings.GetString(-1864724395))).GetOutputCount();
    }

    internal override void Validate()
    {
        if (GetDomain().Count != 1)
            throw new InvalidOperationException(ErrorMessages.InvalidDomainSize(1, GetDomain().Count));

        var functions = GetFunctions();
        var count = functions.Count;

        // Example: three functions need two bounds and three encode entries.
        if (GetBounds().Count != count - 1)
            throw new InvalidOperationException(ErrorMessages.InvalidBoundsCount(count - 1, GetBounds().Count));

        if (GetEncode().Count != count)
            throw new InvalidOperationException(ErrorMessages.InvalidEncodeCount(count, GetEncode().Count));

        // Every child must produce as many outputs as the whole function reports.
        var outputCount = GetOutputCount();
        for (var i = 0; i < functions.Count; i++)
        {
            var functionOutputCount = functions[i].GetOutputCount();
            if (functionOutputCount != outputCount)
                throw new InvalidOperationException(ErrorMessages.InvalidOutputCount(outputCount, functionOutputCount));
        }
    }

    private protected override ColorTransform CreateEvaluator()
    {
        Validate();
        return new StitchingEvaluator(this);
    }

    private sealed partial class StitchingEvaluator : FunctionItem.EvaluatorBase
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ColorTransform[] evaluators;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Background[] intervals;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly LinearMapping[] mappings;

        /// <summary>
        /// Returns true on failure with error set, and false on success. The input value is
        /// rewritten in place before the child sees it.
        /// </summary>
        internal override bool Evaluate(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception error)
        {
            if (CheckArguments(input, output, out error))
                return true;

            ref var value = ref input[0];
            InputDomain.Clamp(ref value);

            // The comparer matches half-open intervals [lower, upper). Example: with intervals [0,
            // 0.5) and [0.5, 1), the value 0.25 lands in interval 0.
            var index = ArrayExtensions.BinarySearch<Background, double>(intervals, in value, BoundComparer.GetInstance());
            // A miss, such as a clamped value equal to the top of the last interval (1 in the
            // example), falls back to the last interval.
            if (index < 0)
                index = intervals.Length - 1;

            // The same index selects the mapping and the child evaluator, so these arrays and the
            // intervals must stay in step.
            mappings[index].Map(ref value);

            if (evaluators[index].Evaluate(input, output, out error))
                return true;

            error = null;
            return false;
        }
    }

    private sealed class BoundComparer : IValueComparer<Background, double>
    {
        private static BoundComparer instance;

        public static BoundComparer GetInstance()
        {
            return instance ?? (instance = new BoundComparer());
        }

        /// <summary>
        /// Positive when the interval lies above the value, negative when it ends at or below it,
        /// and zero when lower &lt;= value &lt; upper.
        /// </summary>
        public int CompareValues(in Background interval, in double value)
        {
            if (interval.GetLower() > value)
                return 1;
            if (interval.GetUpper() <= value)
                return -1;
            return 0;
        }

        int IValueComparer<Background, double>.Compare(in Background interval, in double value)
        {
            return CompareValues(in interval, in value);
        }
    }
}
