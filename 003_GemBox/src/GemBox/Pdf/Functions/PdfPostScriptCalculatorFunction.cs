/*
 * Wraps a PDF stream whose decoded data holds a PostScript calculator program. It parses that
 * program lazily into an operation tree and writes the tree back to the stream when Operation is
 * set. The parsed tree is cached in a Defined field, and InvalidateStreamData clears it so the
 * next read parses again. Compiling checks Domain and Range against the stack limit and builds the
 * program delegate through the action factory. It then wraps that delegate so inputs are coerced
 * to Domain before it runs and outputs to Range after.
 */
using GemBox.IO;
using GemBox.Pdf.Functions.IO;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;
using System.Diagnostics;
using System.IO;

namespace GemBox.Pdf.Functions
{
    /// <summary>
    /// Represents a PDF PostScript calculator function.
    /// </summary>
    internal sealed class PdfPostScriptCalculatorFunction : PdfFunction
    {
        /// <summary>
        /// Verify accepts at most this many Domain or Range entries; 101 ranges or more raise a
        /// stackoverflow error.
        /// </summary>
        internal const int StackLimit = 100;

        private Defined<PdfPostScriptCalculatorOperation> operation;

        /// <summary>
        /// Registering the factory here lets the generic attached-object lookup build this wrapper
        /// around an existing dictionary.
        /// </summary>
        static PdfPostScriptCalculatorFunction()
        {
            PdfBasicCollection.RegisterAttachedObjectFactory(
                PdfObjectFactory.FromDictionary<PdfPostScriptCalculatorFunction>(
                    dictionary => new PdfPostScriptCalculatorFunction(dictionary)));
        }

        private PdfPostScriptCalculatorFunction(PdfDictionary dictionary) : base(dictionary)
        {
        }

        private protected override void InvalidateStreamData()
        {
            // Clearing the cached operation makes the Operation getter parse the stream again on
            // its next read.
            operation = default;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPostScriptCalculatorFunction"/> class.
        /// </summary>
        public PdfPostScriptCalculatorFunction() : this(PdfStream.CreateIndirect().Dictionary)
        {
            // A new function starts as a fresh indirect stream with its type set and empty Domain
            // and Range collections, so the Domain and Range getters have arrays to read.
            SetFunctionType(PdfFunctionType.PostScriptCalculator);
            Domain = new PdfNumberRangeCollection();
            Range = new PdfNumberRangeCollection();
        }

        #region Common

        /// <inheritdoc/>
        public override PdfFunctionType FunctionType => PdfFunctionType.PostScriptCalculator;

        #endregion

        #region PostScriptCalculator

        /// <summary>
        /// Gets or sets the PostScript calculator operation.
        /// </summary>
        public PdfPostScriptCalculatorOperation Operation
        {
            get
            {
                // The decoded stream is parsed only when nothing is cached, and the result is kept
                // until invalidated.
                if (!this.operation.IsDefined)
                {
                    using var stream = dictionary.ParentStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);
                    using var reader = new PdfPostScriptCalculatorReader(stream, new PdfPostScriptCalculatorReaderSettings());
                    this.operation = reader.Read();
                }

                // The top-level program must be an expression, meaning an array of operations;
                // anything else throws, even when the value came from the cache.
                if (this.operation.Value.Operator != PdfPostScriptCalculatorOperator.Expression)
                {
                    throw new ArgumentException(
                        "The PostScript Calculator operation must be an expression.");
                }

                return this.operation.Value;
            }

            set
            {
                // The same rule is checked before anything is written.
                if (value.Operator != PdfPostScriptCalculatorOperator.Expression)
                {
                    throw new ArgumentException(
                        "The PostScript Calculator operation must be an expression.");
                }

                using var stream = new MemoryStream();
                using var writer = new PdfPostScriptCalculatorWriter(dictionary.ParentStream, stream, new PdfPostScriptCalculatorWriterSettings());
                writer.Write(value);

                // The cache is replaced only after Write returns, so a throwing write leaves the
                // previous cached value in place.
                operation = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string OperationText
        {
            get
            {
                using (var stream = dictionary.ParentStream.Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                {
                    return PdfEncoding.Byte.GetString(stream.ToArray());
                }
            }
            set
            {
                // Null is written as empty text.
                using (var stream = new MemoryStream(PdfEncoding.Byte.GetBytes(value ?? string.Empty)))
                {
                    PdfPostScriptCalculatorWriter.CopyDataToStream(stream, dictionary.ParentStream, 256);
                }
            }
        }

        internal override void Verify()
        {
            // Each Domain range is one input placed on the operand stack, so more than StackLimit
            // ranges fails as a stack overflow before compiling.
            if (Domain.Count > StackLimit)
            {
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.stackoverflow,
                    "The operand stack has grown too large; too many objects have been pushed on the stack and not popped off.", 707);
            }

            // Outputs are left on the same stack, so Range is limited the same way.
            if (Range.Count > StackLimit)
            {
                throw new InvalidPdfPostScriptCalculatorOperationException(PdfPostScriptCalculatorErrorType.stackoverflow,
                    "The operand stack has grown too large; too many objects have been pushed on the stack and not popped off.", 707);
            }
        }

        private protected override Action<double[], double[]> CompileCore()
        {
            // Verify runs first, so an oversized Domain or Range fails before the delegate is
            // built.
            Verify();

            var functionDelegate = PdfPostScriptActionFactory.CreateCompiledOperations(this);

            // Domain and Range are turned into arrays once, and the delegate uses these
            // compile-time values on every call.
            var domain = Domain.ToArray();
            var range = Range.ToArray();

            return (inputs, outputs) =>
            {
                // Coerce works in place on the caller's input array before the program runs, and
                // on the output array after it.
                domain.Coerce(inputs);

                functionDelegate(inputs, outputs);

                range.Coerce(outputs);
            };
        }

        #endregion
    }
}
