/*
 * Wraps a PDF array of function dictionaries as a typed collection of PdfFunction that rejects
 * nulls, and turns it into a single evaluator. A static factory registration makes wrapped arrays
 * come back as this type. The private constructor links the array to the wrapper through its
 * State. CreateEvaluator either returns one function's compiled form or builds an EvaluatorChain
 * that runs every function on the same input, one output element each. When the array belongs to a
 * PdfDocument, the chain is kept in the evaluator field and registered with the document's
 * FunctionCache. IStyleHolder exposes that field and the cache slot for reading and replacement.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

/// <summary>
/// Represents a collection of PDF functions.
/// </summary>
internal sealed class FunctionEvaluatorFactory : PdfCollection<PdfFunction>, IStyleHolder
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ArrayElementInfo elementInfo;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FunctionEvaluator evaluator;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FunctionCache cache;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfArray array;

    /// <exclude/>
    static FunctionEvaluatorFactory()
    {
        elementInfo = new ArrayElementInfo(PdfObjectType2.Array, 105, PdfRequirement.Required, default(PdfRequirement?));
        // Runs once, on first use of this type. The registered lambda wraps a PdfArray with the
        // private constructor.
        PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForArray(m => new FunctionEvaluatorFactory(m)));
    }

    private FunctionEvaluatorFactory(PdfArray array)
        : base(elementInfo)
    {
        this.array = array;
        // Links the array back to this wrapper, so code that holds only the PdfArray can reach the
        // collection.
        this.array.State = this;
    }

    public FunctionEvaluatorFactory()
        : this(PdfArray.Create())
    {
    }

    /// <summary>
    /// Null when the array has no owner or the owner's state is not a PdfDocument. In that case
    /// evaluators are built fresh and not stored.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FunctionCache DocumentCache => (array.Owner?.State as PdfDocument)?.FunctionCache;

    /// <summary>
    /// A null input returns null, and an existing wrapper is returned as is, so its stored
    /// evaluator is reused. Otherwise each function's dictionary is added to a new array. A null
    /// element throws ArgumentNullException, and the partly built array is dropped.
    /// </summary>
    public static FunctionEvaluatorFactory FromFunctions(IList<PdfFunction> functions)
    {
        if (functions == null)
        {
            return null;
        }

        if (functions is FunctionEvaluatorFactory result)
        {
            return result;
        }

        PdfArray array = PdfArray.Create(functions.Count);

        for (int i = 0; i < functions.Count; i++)
        {
            PdfFunction function = functions[i];
            if (function == null)
            {
                throw new ArgumentNullException(ResourceStrings.ResolveString(1898152431));
            }

            array.Add(function.GetDictionary().AsObject().AsIndirect(false));
        }

        return new FunctionEvaluatorFactory(array);
    }

    internal override PdfBasicCollection Source
    {
        get
        {
            return array;
        }
    }

    internal override PdfArray GetArray()
    {
        return array;
    }

    /// <exclude/>
    private protected override PdfFunction CreateItem(PdfBasicObject obj)
    {
        return PdfFunction.CreateFunction(obj);
    }

    /// <exclude/>
    private protected override PdfBasicObject ToBasicObject(PdfFunction item)
    {
        return item.GetDictionary().AsObject();
    }

    /// <exclude/>
    private protected override void AddItem(PdfFunction item)
    {
        // Every mutating path rejects a null item before the base collection stores it, which
        // matches the check in FromFunctions.
        Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));
        base.AddItem(item);
    }

    /// <exclude/>
    private protected override void InsertItem(int index, PdfFunction item)
    {
        Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));
        base.InsertItem(index, item);
    }

    /// <exclude/>
    private protected override void SetItem(int index, PdfFunction item)
    {
        Guard.ThrowIfNull(item, ResourceStrings.ResolveString(1898152431));
        base.SetItem(index, item);
    }

    /// <summary>
    /// A single function skips the chain and returns its compiled form directly. Any other count
    /// goes through an EvaluatorChain; zero functions produce a chain with no evaluators.
    /// </summary>
    internal static FunctionEvaluator CreateEvaluator(IList<PdfFunction> functions)
    {
        if (functions == null)
        {
            return null;
        }

        if (functions.Count == 1)
        {
            return functions[0].GetOrCreateCompiled();
        }
        else
        {
            return FromFunctions(functions).CreateEvaluator();
        }
    }

    /// <summary>
    /// Stores the result only when a document cache exists. Without one, each call builds a new
    /// chain from the current items. With one, later calls return the stored chain until the field
    /// is replaced through IStyleHolder.
    /// </summary>
    private FunctionEvaluator CreateEvaluator()
    {
        if (evaluator != null)
        {
            return evaluator;
        }

        var result = new EvaluatorChain(this);

        var documentCache = DocumentCache;
        if (documentCache != null)
        {
            evaluator = result;
            documentCache.Register(this);
        }

        return result;
    }

    FunctionEvaluator IStyleHolder.GetStroke()
    {
        return evaluator;
    }

    void IStyleHolder.SetStroke(FunctionEvaluator value)
    {
        evaluator = value;
    }

    FunctionCache IStyleHolder.GetFill()
    {
        return cache;
    }

    void IStyleHolder.SetFill(FunctionCache value)
    {
        cache = value;
    }

    /// <summary>
    /// Represents a group of functions, where each function evaluates the whole input into its own element of the output.
    /// </summary>
    private sealed class EvaluatorChain : FunctionEvaluator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly FunctionEvaluator[] evaluators;

        /// <summary>
        /// Compiles each function once, in collection order, so evaluator i writes output index i.
        /// </summary>
        internal EvaluatorChain(FunctionEvaluatorFactory array)
        {
            evaluators = new FunctionEvaluator[array.Count];
            for (int i = 0; i < evaluators.Length; i++)
            {
                evaluators[i] = array[i].GetOrCreateCompiled();
            }
        }

        /// <summary>
        /// The output must have exactly one element per function; for example, three functions need
        /// a span of length 3.
        /// </summary>
        private bool HasInvalidOutput(Span<double> o, [NotNullWhen(true)] out Exception exception)
        {
            if (o.Length != evaluators.Length)
            {
                exception = new ArgumentException(ResourceStrings.ResolveString(1898124903), ResourceStrings.ResolveString(1898142754));
                return true;
            }

            exception = null;
            return false;
        }

        /// <summary>
        /// Returns true when something is wrong, with the exception set; false means valid. Each
        /// function sees the whole input but checks only its own one-element output slice, and the
        /// first failure stops the loop.
        /// </summary>
        internal override bool TryValidate(Span<double> i, Span<double> o, [NotNullWhen(true)] out Exception exception)
        {
            if (HasInvalidOutput(o, out exception))
            {
                return true;
            }

            for (int index = 0; index < evaluators.Length; index++)
            {
                if (evaluators[index].TryValidate(i, o.Slice(index, 1), out exception))
                {
                    return true;
                }
            }

            exception = null;
            return false;
        }
    }
}
