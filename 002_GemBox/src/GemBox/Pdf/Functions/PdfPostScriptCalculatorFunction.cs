/*
 * Models a PDF function whose body is a PostScript calculator program stored in the function's
 * stream. The Operation property parses that stream on demand and caches the parsed procedure;
 * setting it writes the program to the stream and refreshes the cache. To evaluate, the function
 * checks input and output counts, flattens the procedure and compiles it into a delegate run by
 * CompiledEvaluator. The other evaluator classes run the program on their own
 * PdfPostScriptCalculatorEvaluatorContext and share the same steps: check counts, clamp inputs,
 * run, clamp outputs.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace GemBox.Pdf.Functions;

public sealed partial class PdfPostScriptCalculatorFunction : PdfFunction
{
    #region PostScriptOperation

    /// <summary>
    /// Parsed procedure cache; Reset clears it, and the Operation getter refills it from the
    /// stream.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<PdfPostScriptCalculatorOperation> PostScriptOperation;

    #endregion

    /// <summary>
    /// Registers a dictionary-based factory so this type can be built around an existing
    /// PdfDictionary.
    /// </summary>
    static PdfPostScriptCalculatorFunction() => PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfPostScriptCalculatorFunction>(dictionary => new PdfPostScriptCalculatorFunction(dictionary)));

    #region Constructors

    private PdfPostScriptCalculatorFunction(PdfDictionary holder) : base(holder)
    {
    }

    /// <summary>
    /// Creates a new stream, takes its dictionary as the holder, and starts with an empty Domain
    /// and Range.
    /// </summary>
    public PdfPostScriptCalculatorFunction() : this(PdfStream.bouk().Dictionary)
    {
        SetFunctionType(PdfFunctionType.PostScriptCalculator);
        Domain = new PdfNumberRangeCollection();
        Range = new PdfNumberRangeCollection();
    }

    #endregion

    /// <summary>
    /// Dropping the cache forces the next Operation read to parse the stream again.
    /// </summary>
    private protected override void Reset()
    {
        PostScriptOperation = default;
    }

    public override PdfFunctionType FunctionType => PdfFunctionType.PostScriptCalculator;

    /// <summary>
    /// Gets or sets the PDF Post-Script calculator function that defines the operation.
    /// </summary>
    public PdfPostScriptCalculatorOperation Operation
    {
        get
        {
            // The stream is parsed only when the cache holds no value, and it is read in decoded
            // form.
            if (!PostScriptOperation.ixw())
            {
                using PostScriptCalculatorReader reader = new(StreamAccessor.AsStream().Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default), new DefaultContext());
                PostScriptOperation = (CachedValue<PdfPostScriptCalculatorOperation>)reader.ReadCalculatorOperation();
            }
            var operation = PostScriptOperation.ixx();
            // Checked on every read, cached or not: the top-level operation must be an Expression,
            // meaning a procedure.
            if (operation.Operator != PdfPostScriptCalculatorOperator.Expression)
                throw new ArgumentException(ResourceStrings.ResolveString(1898124570));

            return operation;
        }
        set
        {
            // A value that is not an Expression is rejected before the stream is touched.
            if (value.Operator != PdfPostScriptCalculatorOperator.Expression)
                throw new ArgumentException(ResourceStrings.ResolveString(1898124570));

            // The writer is disposed before the cache is updated.
            using (OperationWriter writer = new(StreamAccessor.AsStream(), new MemoryStream(), new EncoderOptions()))
            {
                writer.akqp(value);
            }

            // Caching the assigned value lets the next get skip parsing what was just written.
            PostScriptOperation = (CachedValue<PdfPostScriptCalculatorOperation>)value;
        }
    }

    /// <summary>
    /// Maps each decoded byte to one character through PdfEncoding.Byte, with no parsing.
    /// </summary>
    internal string ReadSourceText()
    {
        using (Stream stream = StreamAccessor.AsStream().Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
            return GemBox.Pdf.Text.PdfEncodingExtensions.GetString(GemBox.Pdf.Text.PdfEncoding.Byte, StreamExtensions3.ReadAllBytes(stream));
    }

    internal void WriteSourceText(string text)
    {
        using var stream = new MemoryStream(GemBox.Pdf.Text.PdfEncodingExtensions.GetBytes(GemBox.Pdf.Text.PdfEncoding.Byte, text.AsSpan()));
        // Copies the byte-encoded text into the function stream; the 256 is passed to akqu as
        // given.
        OperationWriter.akqu(stream, StreamAccessor.AsStream(), 256);
    }

    internal override void ValidateArrays()
    {
        // Init pushes one value for each Domain entry, so more than 100 inputs or outputs are
        // rejected as a stack overflow before any evaluator is built.
        if (Domain.Count > 100)
            throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.stackoverflow, ResourceStrings.ResolveString(1898124635));

        if (Range.Count > 100)
            throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.stackoverflow, ResourceStrings.ResolveString(1898124635));
    }

    private protected override FunctionEvaluator __ne007cdef61a6b5c16696c5cc()
    {
        ValidateArrays();

        // The input count is passed because Init places one value for each Domain entry on the
        // stack when evaluation begins.
        var operation = ExpressionFolder.FlattenExpression(Operation, Domain.Count, out _);

        return new CompiledEvaluator(this, operation);
    }

    private abstract partial class EvaluatorBase : FunctionEvaluator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange[] InputRanges;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly PdfNumberRange[] OutputRanges;

        /// <summary>
        /// Inverted result: true means failure with a non-null exception, and false means the spans
        /// fit the ranges.
        /// </summary>
        protected bool ValidateArguments(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception exception)
        {
            if (input.Length != InputRanges.Length)
            {
                exception = new ArgumentException(ResourceStrings.ResolveString(1898123524), ResourceStrings.ResolveString(1898445733));
                return true;
            }
            if (output.Length != OutputRanges.Length)
            {
                exception = new ArgumentException(ResourceStrings.ResolveString(1898124460), ResourceStrings.ResolveString(1898142754));
                return true;
            }
            exception = null;
            return false;
        }
    }

    private sealed class CompiledEvaluator : EvaluatorBase
    {
        private readonly ArrayTransformCallback compiledFunction;

        public CompiledEvaluator(PdfPostScriptCalculatorFunction function, PdfPostScriptCalculatorOperation operation) : base(function) =>
            compiledFunction = PostScriptCalculatorCompiler.CompileToDelegate(InputRanges.Length, operation, OutputRanges.Length);

        internal sealed override bool Evaluate(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception exception)
        {
            if (ValidateArguments(input, output, out exception))
                return true;

            // Clamping writes into the caller's input span, so the caller sees the clamped inputs
            // afterwards.
            PdfArrayExtensions.Clamp(InputRanges, input);
            compiledFunction(input, output);
            PdfArrayExtensions.Clamp(OutputRanges, output);

            exception = null;
            return false;
        }
    }

    private sealed class CompiledProcedureEvaluator : ContextEvaluatorBase
    {
        private readonly Action action;

        public CompiledProcedureEvaluator(PdfPostScriptCalculatorFunction function, PdfPostScriptCalculatorOperation operation) : base(function) =>
            action = ActionBuilder.akvm(operation, context);

        /// <summary>
        /// A null action does nothing, so Return then reads back the clamped inputs still on the
        /// stack.
        /// </summary>
        protected override void Evaluate() => action?.Invoke();
    }

    private abstract class ContextEvaluatorBase : EvaluatorBase
    {
        protected readonly PdfPostScriptCalculatorEvaluatorContext context;

        protected abstract void Evaluate();
        /// <summary>
        /// Each evaluator owns one context, and its stack is reused across calls; the base
        /// constructor runs before derived constructor bodies, so context is already set when they
        /// build actions from it.
        /// </summary>
        public ContextEvaluatorBase(PdfPostScriptCalculatorFunction function) : base(function) => context = new();

        internal sealed override bool Evaluate(Span<double> input, Span<double> output, [NotNullWhen(true)] out Exception exception)
        {
            if (ValidateArguments(input, output, out exception))
                return true;

            PdfArrayExtensions.Clamp(InputRanges, input);
            // The order matters: Init pushes the clamped inputs, Evaluate runs the program on
            // them, and Return pops the results and clears the stack.
            context.Init(input);
            Evaluate();
            context.Return(output);
            PdfArrayExtensions.Clamp(OutputRanges, output);

            exception = null;
            return false;
        }
    }

    private sealed class ExpressionEvaluator : ContextEvaluatorBase
    {
        private readonly PdfPostScriptCalculatorOperation operation;

        public ExpressionEvaluator(PdfPostScriptCalculatorFunction function, PdfPostScriptCalculatorOperation operation) : base(function) =>
            this.operation = operation;

        /// <summary>
        /// Interprets the procedure's operations on each call instead of building a delegate once.
        /// </summary>
        protected override void Evaluate() => OperationDispatcher.bdqf(operation.Expression, context);
    }

    private sealed class ProcedureEvaluator : ContextEvaluatorBase
    {
        private readonly Action procedure;

        /// <summary>
        /// The procedure is built once and bound to this evaluator's context, so each call runs on
        /// that same context.
        /// </summary>
        public ProcedureEvaluator(PdfPostScriptCalculatorFunction function, PdfPostScriptCalculatorOperation operation) : base(function) =>
            procedure = ProcedureBuilder.alif(operation, context);

        protected override void Evaluate() => procedure();
    }
}
