/*
 * Groups several internal helpers that share no state. The first is a keyed collection of Cell
 * objects whose entries live in a PDF form's dictionary. The second is a PostScript calculator
 * function that parses, caches and evaluates the program in its stream. The third is a visitor
 * that writes the text covered by a presentation TextRange. The rest are two 3×3 edge kernels, a
 * single-strip 1-bit TIFF writer, and two content-stream operator descriptors. The TIFF writer
 * emits header, directory, strip data and resolution rationals in that order, deriving every
 * offset from the tag count and data length.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed partial class KeyValueCollection2 : EnumerableView<KeyValuePair<BinarySequence, Cell>> {
    /// <summary>
    /// The form whose dictionary (owner.bjwt()) holds every entry; the collection keeps no entries
    /// of its own, so each read and write goes straight to that dictionary.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfFormXObject owner;

    /// <summary>
    /// Optional side index keyed by each cell's parent PDF object; when it exists, removals drop
    /// the matching entry and Clear2 discards it entirely.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<IndirectObject, Cell> keyIndex;

    /// <summary>
    /// Registers this instance on the form's dictionary object (cfcv), so the dictionary can reach
    /// the collection that wraps it.
    /// </summary>
    internal KeyValueCollection2(PdfFormXObject form) :
            base(null) {
        this.owner = form;
        form.bjwt().cfcv = this;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public BoundingBox3 ValueOwners {
        get {
            return BoundingBox3.Union(System.Linq.Enumerable.Select<KeyValuePair<BinarySequence, Cell>, BoundingBox3>(this, pair => pair.Value.Bounds));
        }
        set {
            using (KeyValueEnumerator enumerator = this.CreateEnumerator()) {
                while (enumerator.MoveNext()) {
                    enumerator.Current.Value.Bounds = value;
                }
            }
        }
    }

    private PdfDictionary GetDictionary() {
        return this.owner.bjwt();
    }

    internal override ObjectSource Source {
        get {
            return this.GetDictionary();
        }
    }

    internal override PdfDictionary GetSource() {
        return this.GetDictionary();
    }

    internal override PdfArray GetRoot() {
        throw new NotSupportedException();
    }

    internal override bool IsReadOnly() {
        return false;
    }

    private protected override bool IsFixedSize() {
        return false;
    }

    private protected override bool IsSynchronized() {
        return false;
    }

    private protected override object GetSyncRoot() {
        return null;
    }

    /// <summary>
    /// Reports GetDepth of the backing dictionary, while the item count used for index checks comes
    /// from CountItems; the two are separate queries.
    /// </summary>
    private protected override int GetLength() {
        return this.GetDictionary().GetDepth();
    }

    private int CountItems() {
        return this.GetDictionary().Count;
    }

    private protected override int __nfd7ce8f39351a9ccdaba7c65() {
        return this.CountItems();
    }

    [System.Runtime.CompilerServices.IndexerName("Item")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Cell this[BinarySequence key] {
        get {
            Cell cell;
            if (!this.TryGetItem(key, out cell)) {
                return null;
            }
            return cell;
        }
        [param: DisallowNull]
        set {
            this.SetItem(key, value, true);
        }
    }

    public bool ContainsKey2(BinarySequence key) {
        return this.GetDictionary().ContainsKey(key);
    }

    /// <summary>
    /// On a hit, the raw PdfValue stored in the dictionary is turned back into a Cell through
    /// ResolveCell, so the stored form is the cell's parent object rather than the cell itself.
    /// </summary>
    public bool TryGetItem(BinarySequence key, [NotNullWhen(true)] out Cell cell) {
        PdfValue value;
        if (this.GetDictionary().TryGetValue(key, out value)) {
            cell = this.ResolveCell(value);
            return true;
        }
        cell = null;
        return false;
    }

    private protected override KeyValuePair<BinarySequence, Cell> ToKeyValue(PdfValue value) {
        throw new NotSupportedException();
    }

    private protected override PdfValue ToHandle(KeyValuePair<BinarySequence, Cell> pair) {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Positional access walks the dictionary's enumeration order from the start, so it costs
    /// linear time. For example, with 3 items only 0 to 2 pass the range check, and index 2 returns
    /// the third pair produced by the enumerator.
    /// </summary>
    private protected override KeyValuePair<BinarySequence, Cell> GetItemAt(int index) {
        if (index < 0 || index >= this.CountItems()) {
            throw new ArgumentOutOfRangeException("index", index, RangeFormatter.bqkw(0, this.CountItems() - 1));
        }
        int position = 0;
        using (KeyValueEnumerator enumerator = this.CreateEnumerator()) {
            while (enumerator.MoveNext()) {
                if (position == index) {
                    return enumerator.Current;
                }
                position++;
            }
        }
        return default(KeyValuePair<BinarySequence, Cell>);
    }

    /// <summary>
    /// Common write path for the indexer and both Add methods. It validates the cell, stores the
    /// cell's parent object under the key (overwriting when replace is true, adding otherwise), and
    /// only after the dictionary holds the value calls Attach so the cell points back at this
    /// collection.
    /// </summary>
    private void SetItem(BinarySequence key, Cell cell, bool replace) {
        Guard2.NotNull(cell, "value");
        PdfValue value = this.AttachItem(cell, null);
        if (replace) {
            this.GetDictionary()[key] = value;
        }
        else {
            this.GetDictionary().Add(key, value);
        }
        cell.Attach(this);
    }

    private protected override void InsertAt(int index, KeyValuePair<BinarySequence, Cell> pair) {
        throw new NotSupportedException(StringTable.bvwc(-1061102210));
    }

    public void Add2(BinarySequence key, Cell cell) {
        this.SetItem(key, cell, false);
    }

    private protected override void Add3(KeyValuePair<BinarySequence, Cell> pair) {
        this.SetItem(pair.Key, pair.Value, false);
    }

    /// <summary>
    /// Insertion by position is accepted only at the end: index must equal the current count, e.g.
    /// 4 for a four-item collection, because dictionary entries have no position of their own.
    /// </summary>
    private protected override void __naedd0ce2bd76ab91d37c8c25(int index, KeyValuePair<BinarySequence, Cell> pair) {
        if (index != this.CountItems()) {
            throw new NotSupportedException();
        }
        this.SetItem(pair.Key, pair.Value, false);
    }

    /// <summary>
    /// Detaches the cell before removing its key, then clears the side index entry keyed by the
    /// same parent object that SetItem stored.
    /// </summary>
    private protected override void RemoveAt(int index) {
        KeyValuePair<BinarySequence, Cell> pair = this[index];
        pair.Value.Detach(this);
        this.GetDictionary().Remove(pair.Key);
        this.keyIndex?.Remove(pair.Value.__n134d211ec1f5141df25a11ca().bikd().GetParentObject());
    }

    public bool Remove2(BinarySequence key) {
        Cell cell;
        if (this.TryGetItem(key, out cell)) {
            cell.Detach(this);
            this.GetDictionary().Remove(key);
            this.keyIndex?.Remove(cell.__n134d211ec1f5141df25a11ca().bikd().GetParentObject());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes only when the stored cell is the same instance as pair.Value; an equal key holding a
    /// different cell leaves the collection unchanged and returns false.
    /// </summary>
    private protected override bool RemovePair(KeyValuePair<BinarySequence, Cell> pair) {
        if (pair.Key != null
                    && (object)this[pair.Key] == (object)pair.Value
                    && this.GetDictionary().ContainsKey(pair.Key)) {
            pair.Value.Detach(this);
            this.GetDictionary().Remove(pair.Key);
            this.keyIndex?.Remove(pair.Value.__n134d211ec1f5141df25a11ca().bikd().GetParentObject());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Detaches every cell while the enumerator can still see them, since clearing the dictionary
    /// first would leave nothing to walk. It then drops the side index and gives the owner a fresh
    /// resource dictionary as its Group.
    /// </summary>
    private protected override void Clear2() {
        using (KeyValueEnumerator enumerator = this.CreateEnumerator()) {
            while (enumerator.MoveNext()) {
                enumerator.Current.Value.Detach(this);
            }
        }
        this.GetDictionary().Clear();
        this.keyIndex = null;
        this.owner.Group = PdfResourceDictionary.Create(true);
    }

    /// <summary>
    /// Matches the key with Equals and the value by reference, counting positions in enumeration
    /// order. It returns -1 when no pair matches.
    /// </summary>
    private protected override int IndexOfPair(KeyValuePair<BinarySequence, Cell> pair) {
        int position = 0;
        using (KeyValueEnumerator enumerator = this.CreateEnumerator()) {
            while (enumerator.MoveNext()) {
                KeyValuePair<BinarySequence, Cell> current = enumerator.Current;
                if (current.Key.Equals(pair.Key) && (object)current.Value == (object)pair.Value) {
                    return position;
                }
                position++;
            }
        }
        return -1;
    }

    private protected override bool ContainsPair(KeyValuePair<BinarySequence, Cell> pair) {
        Cell cell;
        return pair.Key != null
                    && this.TryGetItem(pair.Key, out cell)
                    && (object)cell == (object)pair.Value;
    }

    /// <summary>
    /// Arguments are validated against CountItems before any copying, so the target needs room from
    /// arrayIndex for every pair.
    /// </summary>
    private protected override void CopyTo(KeyValuePair<BinarySequence, Cell>[] array, int arrayIndex) {
        ListWrapperBase.ValidateCopyArguments(array, arrayIndex, this.CountItems());
        using (KeyValueEnumerator enumerator = this.CreateEnumerator()) {
            while (enumerator.MoveNext()) {
                KeyValuePair<BinarySequence, Cell> current = enumerator.Current;
                array[arrayIndex++] = current;
            }
        }
    }

    public KeyValueEnumerator CreateEnumerator() {
        return new KeyValueEnumerator(this);
    }

    private protected override IEnumerator<KeyValuePair<BinarySequence, Cell>> GetGenericEnumerator() {
        return this.CreateEnumerator();
    }

    /// <summary>
    /// Checks the cell through VerifySheet, then returns the cell's parent PDF object. That object
    /// is the value stored in the dictionary and later used as the side-index key.
    /// </summary>
    private PdfValue AttachItem(Cell cell, KeyValueCollection2 collection) {
        cell.VerifySheet(collection);
        return cell.__n134d211ec1f5141df25a11ca().bikd().GetParentObject();
    }

    /// <summary>
    /// Assigns each cell the character code whose name in the owner's encoding maps to it, scanning
    /// from the range's first code to its last inclusive. For example, with codes 32..34 where code
    /// 33 names a stored key, that cell gets Index 33. If two codes name the same key, the later
    /// code wins.
    /// </summary>
    internal void UpdateIndexes() {
        CodeRange range = this.owner.GetWidths();
        CharMapBase encoding = this.owner.FontDescriptor;
        byte code = range.bswu();
        byte lastCode = range.bswv();
        // The exit test comes before the increment, so a last code of 255 ends the loop instead of
        // wrapping the byte back to 0.
        while (true) {
            BinarySequence name = encoding[code];
            Cell cell;
            if (name != null && this.TryGetItem(name, out cell)) {
                cell.Index = code;
            }
            if (code == lastCode) {
                break;
            }
            code++;
        }
        // Cells still holding int.MinValue were not reached by any code in the range; they are set
        // to -1, while cells assigned above keep their code.
        using (KeyValueEnumerator enumerator = this.CreateEnumerator()) {
            while (enumerator.MoveNext()) {
                KeyValuePair<BinarySequence, Cell> pair = enumerator.Current;
                if (pair.Value.Index == int.MinValue) {
                    pair.Value.Index = -1;
                }
            }
        }
    }
}

internal sealed partial class PostScriptCalculatorFunction : Colorant {
    /// <summary>
    /// Holds the parsed program. ResetCache clears it, and both LoadExpression and SaveExpression
    /// fill it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<PostScriptNode> cachedExpression;

    /// <summary>
    /// Registers a factory with ObjectSource so that a PDF dictionary of this kind is wrapped as a
    /// PostScriptCalculatorFunction.
    /// </summary>
    static PostScriptCalculatorFunction() {
        ObjectSource.tnn(PdfObjectFactory.ForDictionary<PostScriptCalculatorFunction>(new Func<PdfDictionary, PostScriptCalculatorFunction>(dictionary => new PostScriptCalculatorFunction(dictionary))));
    }

    private PostScriptCalculatorFunction(PdfDictionary dictionary) :
            base(dictionary) {
    }

    /// <summary>
    /// Builds a new function over a freshly created stream dictionary, sets its kind to
    /// PostScriptCalculator and starts with empty point lists for bigu and cfrz.
    /// </summary>
    public PostScriptCalculatorFunction() :
            this(PdfStream.CreateAndRegister().GetDictionary()) {
        this.bigr(InterpolationKind.PostScriptCalculator);
        this.bigu(new PointList());
        this.cfrz = new PointList();
    }

    private protected override void ResetCache() {
        this.cachedExpression = default(CachedValue<PostScriptNode>);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override InterpolationKind __nacef5c4fba9bd2f02cbddc90() {
        return InterpolationKind.PostScriptCalculator;
    }

    /// <summary>
    /// Parses the decoded stream only when nothing is cached. The kind check runs on every call, so
    /// a cached program of the wrong kind makes each later call throw until ResetCache clears it.
    /// </summary>
    public PostScriptNode LoadExpression() {
        if (!this.cachedExpression.bkcx()) {
            TokenParser2 parser = new TokenParser2(PropertyStore.bikd().OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default), new fyk());
            try {
                this.cachedExpression = (CachedValue<PostScriptNode>)parser.Parse();
            }
            finally {
                ((IDisposable)parser).Dispose();
            }
        }
        if (this.cachedExpression.bkcy().aacz() != fdm.Expression) {
            throw new ArgumentException("PostScript code does not contains valid calculator function.");
        }
        return this.cachedExpression.bkcy();
    }

    /// <summary>
    /// The expression is validated before anything is written, so a rejected expression leaves both
    /// the stream and the cache untouched. The cache is set only after the writer has finished.
    /// </summary>
    public void SaveExpression(PostScriptNode expression) {
        if (expression.aacz() != fdm.Expression) {
            throw new ArgumentException("PostScript code does not contains valid calculator function.");
        }
        fyj writer = new fyj(PropertyStore.bikd(), new MemoryStream(), new alz());
        try {
            writer.bdyp(expression);
        }
        finally {
            ((IDisposable)writer).Dispose();
        }
        this.cachedExpression = (CachedValue<PostScriptNode>)expression;
    }

    /// <summary>
    /// Returns the decoded stream content as text, using the same encoding that WriteSource uses to
    /// turn text back into bytes.
    /// </summary>
    internal string ReadSource() {
        using (Stream stream = PropertyStore.bikd().OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default)) {
            return EncodingExtensions.GetString((CodecKind)EncodingBase.bdxs(), StreamHelper.rur(stream));
        }
    }

    internal void WriteSource(string source) {
        MemoryStream stream = new MemoryStream(EncodingExtensions.ToBytes((CodecKind)EncodingBase.bdxs(), source.AsSpan()));
        try {
            fyj.bdyu(stream, PropertyStore.bikd(), 256);
        }
        finally {
            ((IDisposable)stream).Dispose();
        }
    }

    /// <summary>
    /// Each list may hold at most 100 entries: a count of 100 passes and 101 throws.
    /// CreateEvaluator runs this check before building anything.
    /// </summary>
    internal override void CheckStackLimits() {
        if (this.bigt().Count > 100) {
            throw new eix(PostScriptErrorKind.stackoverflow, "A limit was exceeded while running this operation. Consider modifying the limit value via Microsoft.Identity.Client.AuthScheme.Http.HttpConfig.ExtendedNodesLimit and/or Microsoft.Identity.Client.AuthScheme.Http.HttpConfig.CharactersLimit constants.", 707, null);
        }
        if (this.cfrz.Count > 100) {
            throw new eix(PostScriptErrorKind.stackoverflow, "A limit was exceeded while running this operation. Consider modifying the limit value via Microsoft.Identity.Client.AuthScheme.Http.HttpConfig.ExtendedNodesLimit and/or Microsoft.Identity.Client.AuthScheme.Http.HttpConfig.CharactersLimit constants.", 707, null);
        }
    }

    /// <summary>
    /// Checks the limits, loads (and possibly parses) the expression, processes it with the current
    /// bigt() count, and wraps the result in a SpanEvaluator.
    /// </summary>
    private protected override VectorOperation CreateEvaluator() {
        this.CheckStackLimits();
        bool unused;
        return new SpanEvaluator(this, PostScriptFunctionEvaluator.EvaluateProcedure(this.LoadExpression(), this.bigt().Count, out unused));
    }

    /// <summary>
    /// Runs a procedure compiled once, in the constructor, against this evaluator's context. If
    /// compilation yields null, RunProgram does nothing.
    /// </summary>
    private sealed class ActionEvaluator : ContextEvaluator {
        private readonly Action procedure;

        public ActionEvaluator(PostScriptCalculatorFunction function, PostScriptNode expression) :
                base(function) {
            this.procedure = PostScriptCompiler.CompileProcedure(expression, this.context);
        }

        protected override void RunProgram() {
            this.procedure?.Invoke();
        }
    }

    /// <summary>
    /// Like ActionEvaluator but compiled through PostScriptIlCompiler; its procedure is invoked
    /// without a null check.
    /// </summary>
    private sealed class DelegateEvaluator : ContextEvaluator {
        private readonly Action procedure;

        public DelegateEvaluator(PostScriptCalculatorFunction function, PostScriptNode expression) :
                base(function) {
            this.procedure = PostScriptIlCompiler.Compile(expression, this.context);
        }

        protected override void RunProgram() {
            this.procedure.Invoke();
        }
    }

    /// <summary>
    /// Runs a program built once from the input count, expression and output count, reading inputs
    /// and writing outputs as spans directly, without an evaluator context.
    /// </summary>
    private sealed class SpanEvaluator : EvaluatorBase {
        private readonly foo program;

        public SpanEvaluator(PostScriptCalculatorFunction function, PostScriptNode expression) :
                base(function) {
            this.program = gra.biol(this.inputs.Length, expression, this.outputs.Length);
        }

        /// <summary>
        /// Returns true with an error when the span sizes are wrong. On success it returns false
        /// and error is null. etv.avwk is applied with the input entries before the program runs
        /// and with the output entries after.
        /// </summary>
        internal sealed override bool __n12ceb52edef2ecdee23ddbc2(Span<double> inputValues, Span<double> outputValues, [NotNullWhen(true)] out Exception error) {
            if (this.ValidateSpans(inputValues, outputValues, out error)) {
                return true;
            }
            etv.avwk(this.inputs, inputValues);
            this.program.Invoke((ReadOnlySpan<double>)inputValues, outputValues);
            etv.avwk(this.outputs, outputValues);
            error = null;
            return false;
        }
    }

    private abstract partial class EvaluatorBase : VectorOperation {
        /// <summary>
        /// One entry per function input; its length is the exact input span length that
        /// ValidateSpans requires.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3[] inputs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        protected readonly BlendMode3[] outputs;

        /// <summary>
        /// Uses an inverted convention: true means a size mismatch and error is set, false means
        /// both lengths match. For example, a 2-input, 3-output function rejects an input span of
        /// length 3.
        /// </summary>
        protected bool ValidateSpans(Span<double> inputValues, Span<double> outputValues, [NotNullWhen(true)] out Exception error) {
            if (inputValues.Length != this.inputs.Length) {
                error = new ArgumentException("The size of the array does not match with the expected number of function inputs.", "inputValues");
                return true;
            }
            if (outputValues.Length != this.outputs.Length) {
                error = new ArgumentException("The size of the buffer space does not match with the expected number of function outputs.", "outputValues");
                return true;
            }
            error = null;
            return false;
        }
    }

    /// <summary>
    /// Shares a single context for the evaluator's lifetime. Each call re-initialises it from the
    /// inputs, runs the subclass program, then copies the results out.
    /// </summary>
    private abstract class ContextEvaluator : EvaluatorBase {
        protected readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;

        protected abstract void RunProgram();

        public ContextEvaluator(PostScriptCalculatorFunction function) :
                base(function) {
            this.context = new GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext();
        }

        /// <summary>
        /// Order matters here: the context must be initialised before RunProgram, and Return reads
        /// the output values only after the program has run.
        /// </summary>
        internal sealed override bool __n12ceb52edef2ecdee23ddbc2(Span<double> inputValues, Span<double> outputValues, [NotNullWhen(true)] out Exception error) {
            if (this.ValidateSpans(inputValues, outputValues, out error)) {
                return true;
            }
            etv.avwk(this.inputs, inputValues);
            this.context.Init((ReadOnlySpan<double>)inputValues);
            this.RunProgram();
            this.context.Return(outputValues);
            etv.avwk(this.outputs, outputValues);
            error = null;
            return false;
        }
    }

    /// <summary>
    /// Interprets the expression on every call through ActionDispatcher, with no compilation step.
    /// </summary>
    private sealed class ExpressionEvaluator : ContextEvaluator {
        private readonly PostScriptNode expression;

        public ExpressionEvaluator(PostScriptCalculatorFunction function, PostScriptNode expression) :
                base(function) {
            this.expression = expression;
        }

        protected override void RunProgram() {
            ActionDispatcher.Dispatch(this.expression.aadd(), this.context);
        }
    }
}

/// <summary>
/// Visitor that writes only the text between range.Start and range.End. State moves from Before,
/// sometimes through BeforeWaitForEndElement, to Writing and finally End. EnterNode answers whether
/// the current node's content should be written, and ExitNode reports whether the range has been
/// finished.
/// </summary>
internal class TextRangeWriter : ContentVisitor {

    private readonly GemBox.Presentation.TextRange range;

    private readonly TextWriter writer;

    private WriteState2 state;

    public TextRangeWriter(GemBox.Presentation.TextRange range, TextWriter writer) {
        this.range = range;
        this.writer = writer;
        this.state = WriteState2.Before;
    }

    /// <summary>
    /// Convenience wrapper that collects the range's text into a StringWriter using invariant
    /// culture and returns it.
    /// </summary>
    public static string ExtractText(GemBox.Presentation.TextRange range) {
        StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
        try {
            new TextRangeWriter(range, writer).WriteRange();
            return writer.ToString();
        }
        finally {
            ((IDisposable)writer).Dispose();
        }
    }

    /// <summary>
    /// Walks from the node returned by range.ceur() rather than from the document root. If the walk
    /// finishes without reaching End, the range was never closed inside that subtree and the method
    /// throws.
    /// </summary>
    public void WriteRange() {
        ContentNode2 parent = this.range.ceur();
        if (parent == null) {
            throw new InvalidOperationException("Parent is null.");
        }
        parent.__nf5649e565b7a5f1c64352252(this);
        if (this.state != WriteState2.End) {
            throw new InvalidOperationException("Invalid state of the visitor. Range not ended.");
        }
        this.writer.Flush();
    }

    /// <summary>
    /// Before: nothing is written until the node that holds Start is reached; then, unless
    /// start.ceud() holds, the state becomes Writing and the same node is checked again. Writing:
    /// the node holding End still writes when end.ceud() holds or its offset is above 0; at offset
    /// 0 writing stops here.
    /// </summary>
    protected bool EnterNode(ContentNode2 node) {
        switch (this.state) {
            case WriteState2.Before:
                GemBox.Presentation.TextPosition start = this.range.Start;
                if (start.Parent == (object)node) {
                    if (start.ceud()) {
                        this.state = WriteState2.BeforeWaitForEndElement;
                        return false;
                    }
                    this.state = WriteState2.Writing;
                    return this.EnterNode(node);
                }
                return false;
            case WriteState2.Writing:
                GemBox.Presentation.TextPosition end = this.range.End;
                if (end.Parent == (object)node) {
                    if (end.ceud() || end.ceue() > 0) {
                        return true;
                    }
                    this.state = WriteState2.End;
                    return false;
                }
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true once the range has ended. When a deferred start and the end share one node, the
    /// recursive call moves Writing straight on to End.
    /// </summary>
    private bool ExitNode(ContentNode2 node) {
        switch (this.state) {
            case WriteState2.Before:
                return false;
            case WriteState2.BeforeWaitForEndElement:
                if (this.range.Start.Parent == (object)node) {
                    this.state = WriteState2.Writing;
                    return this.ExitNode(node);
                }
                if (this.range.End.Parent == (object)node) {
                    this.state = WriteState2.End;
                    return true;
                }
                return false;
            case WriteState2.Writing:
                if (this.range.End.Parent == (object)node) {
                    this.state = WriteState2.End;
                    return true;
                }
                return false;
            default:
                return true;
        }
    }

    private void VisitNode(ContentNode2 node) {
        if (node != null) {
            node.__nf5649e565b7a5f1c64352252(this);
        }
    }

    /// <summary>
    /// Items that are not ContentNode2 are skipped. It returns true as soon as a child finishes the
    /// range, so callers can stop without writing their own trailing text.
    /// </summary>
    private bool VisitChildren(System.Collections.IEnumerable children) {
        if (children == null) {
            return false;
        }
        foreach (object item in children) {
            ContentNode2 node = item as ContentNode2;
            if (node != null) {
                node.__nf5649e565b7a5f1c64352252(this);
            }
            if (this.state == WriteState2.End) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes the text unchanged; the method is virtual so a subclass can change how separators are
    /// written.
    /// </summary>
    protected virtual void WriteSeparator(string text, ContentNode2 node) {
        this.writer.Write(text);
    }

    /// <summary>
    /// Every slide is visited; if the range has not ended by the time the document is exited, the
    /// walk throws.
    /// </summary>
    public virtual void Visit(GemBox.Presentation.PresentationDocument document) {
        this.EnterNode(document);
        foreach (GemBox.Presentation.Slide slide in document.Slides) {
            this.VisitNode(slide);
        }
        if (!this.ExitNode(document)) {
            throw new InvalidOperationException("Invalid state of the visitor. Range not ended.");
        }
    }

    public virtual void Visit(GemBox.Presentation.MasterSlide slide) {
        this.EnterNode(slide);
        this.VisitNode(slide.Content);
        this.ExitNode(slide);
    }

    public virtual void Visit(GemBox.Presentation.LayoutSlide slide) {
        this.EnterNode(slide);
        this.VisitNode(slide.Content);
        this.ExitNode(slide);
    }

    /// <summary>
    /// EnterNode is called again after the content so notes and the trailing line break are written
    /// only while the range is still being written.
    /// </summary>
    public virtual void Visit(GemBox.Presentation.Slide slide) {
        this.EnterNode(slide);
        this.VisitNode(slide.Content);
        if (this.EnterNode(slide) && slide.Notes != null) {
            this.VisitNode(slide.Notes);
        }
        if (this.EnterNode(slide)) {
            this.writer.WriteLine();
        }
        this.ExitNode(slide);
    }

    public virtual void Visit(GemBox.Presentation.MasterNotesSlide slide) {
        this.EnterNode(slide);
        this.VisitNode(slide.Content);
        this.ExitNode(slide);
    }

    public virtual void Visit(GemBox.Presentation.NotesSlide slide) {
        this.EnterNode(slide);
        this.VisitNode(slide.Content);
        this.ExitNode(slide);
    }

    public virtual void Visit(GemBox.Presentation.GroupShape group) {
        this.EnterNode(group);
        this.VisitChildren(group.Drawings);
        this.ExitNode(group);
    }

    public virtual void Visit(GemBox.Presentation.Connector connector) {
        this.EnterNode(connector);
        this.ExitNode(connector);
    }

    public virtual void Visit(GemBox.Presentation.Picture picture) {
        this.EnterNode(picture);
        this.ExitNode(picture);
    }

    public virtual void Visit(GemBox.Presentation.Shape shape) {
        this.EnterNode(shape);
        this.VisitChildren(shape.cdpf());
        this.ExitNode(shape);
    }

    public virtual void Visit(GemBox.Presentation.GraphicFrame frame) {
        this.EnterNode(frame);
        this.VisitNode(frame.Table);
        this.ExitNode(frame);
    }

    public virtual void Visit(GemBox.Presentation.UnknownDrawing drawing) {
        this.EnterNode(drawing);
        this.ExitNode(drawing);
    }

    public virtual void Visit(GemBox.Presentation.Tables.Table table) {
        this.EnterNode(table);
        this.VisitChildren(table.Rows);
        this.ExitNode(table);
    }

    public virtual void Visit(GemBox.Presentation.Tables.TableRow row) {
        this.EnterNode(row);
        this.VisitChildren(row.Cells);
        this.ExitNode(row);
    }

    public virtual void Visit(GemBox.Presentation.Tables.TableCell cell) {
        this.EnterNode(cell);
        this.VisitChildren(cell.cedc());
        this.ExitNode(cell);
    }

    /// <summary>
    /// When the range ends inside the paragraph's elements, it returns early with no line break and
    /// without calling ExitNode, since the state is already End.
    /// </summary>
    public virtual void Visit(GemBox.Presentation.TextParagraph paragraph) {
        this.EnterNode(paragraph);
        if (this.VisitChildren(paragraph.Elements)) {
            return;
        }
        if (this.EnterNode(paragraph)) {
            this.writer.WriteLine();
        }
        this.ExitNode(paragraph);
    }

    /// <summary>
    /// Cuts the node's text to the range. For example, with text "Hello", a start offset of 1 and
    /// an end offset of 4 in this node, part becomes "ello" with offset 1 and is then cut to length
    /// 3, giving "ell". When start.ceud() holds, part is empty and offset is the full length.
    /// </summary>
    private void WriteText(ContentNode2 node, string text) {
        if (this.EnterNode(node)) {
            string part;
            int offset = 0;
            GemBox.Presentation.TextPosition start = this.range.Start;
            if (start.Parent == (object)node) {
                if (start.ceud()) {
                    part = string.Empty;
                    offset = text.Length;
                }
                else {
                    part = text.Substring(start.ceue(), text.Length - start.ceue());
                    offset = start.ceue();
                }
            }
            else {
                part = text;
            }
            GemBox.Presentation.TextPosition end = this.range.End;
            // The end offset is measured from the start of the node's text, so the offset already
            // removed for the start is subtracted.
            if (end.Parent == (object)node && !end.ceud()) {
                part = part.Substring(0, end.ceue() - offset);
            }
            this.writer.Write(part);
        }
        this.ExitNode(node);
    }

    public virtual void Visit(GemBox.Presentation.TextRun run) {
        this.WriteText(run, run.Text);
    }

    public virtual void Visit(GemBox.Presentation.TextField field) {
        this.WriteText(field, field.Text);
    }

    public virtual void Visit(GemBox.Presentation.TextLineBreak lineBreak) {
        this.WriteText(lineBreak, lineBreak.ToString());
    }

    public virtual void Visit(GemBox.Presentation.TextUnknown unknown) {
        this.WriteText(unknown, unknown.ToString());
    }

    public virtual void Visit(GemBox.Presentation.Chart chart) {
        this.EnterNode(chart);
        this.ExitNode(chart);
    }

    private enum WriteState2 {

        Before = 0,

        BeforeWaitForEndElement = 1,

        Writing = 2,

        End = 3,
    }
}

/// <summary>
/// Supplies the Prewitt 3×3 kernels. Every row or column of weights sums to 0, so a uniform region
/// gives a response of 0.
/// </summary>
internal static class EdgeKernels {
    /// <summary>
    /// Weights the right column +1 and the left column -1 on all three rows, so it responds to
    /// change across columns.
    /// </summary>
    public static Matrix2D<float> CreateHorizontalKernel() {
        return (Matrix2D<float>)new float[,] {
                    {
                        -1F,
                        0F,
                        1F},
                    {
                        -1F,
                        0F,
                        1F},
                    {
                        -1F,
                        0F,
                        1F}};
    }

    /// <summary>
    /// Weights the top row +1 and the bottom row -1, so it responds to change across rows.
    /// </summary>
    public static Matrix2D<float> CreateVerticalKernel() {
        return (Matrix2D<float>)new float[,] {
                    {
                        1F,
                        1F,
                        1F},
                    {
                        0F,
                        0F,
                        0F},
                    {
                        -1F,
                        -1F,
                        -1F}};
    }
}

internal sealed class TiffEncoder : ExportContext {

    public TiffEncoder(Stream stream, int options) :
            base(new DrawContext2(stream, ImageFormat2.Tiff, options, false)) {
    }

    /// <summary>
    /// Writes one little-endian TIFF image with a single strip, 1 bit per sample, taken from the
    /// already compressed data. Tags whose offsets are unknown at first (StripOffsets and the
    /// resolutions) are added with 0 and replaced once the layout is fixed. The data stream's
    /// length must fit in an int.
    /// </summary>
    public void WriteImage(bool twoDimensional, bool byteAligned, int width, int height, bool whiteIsZero, int badFaxLines, Stream data, bool writeResolution, double horizontalResolution, double verticalResolution, System.Buffers.ArrayPool<byte> pool) {
        Stream output;
        int length = Convert.ToInt32(data.Length);
        int offset;
        byte[] buffer;
        List<fjp> tags = new List<fjp>();
        tags.Add(new fjp(fhm.ImageWidth, width));
        tags.Add(new fjp(fhm.ImageLength, height));
        tags.Add(new fjp(fhm.BitsPerSample, 1, anc.Short));
        // Internal kind 2 becomes TIFF compression 3 (CCITT T.4) and kind 3 becomes 4 (CCITT T.6).
        // Any other kind throws before anything is written.
        tags.Add(new fjp(fhm.Compression, this.bkde().bnxp() switch {
            2 => 3,
            3 => 4,
            _ => throw new NotSupportedException(),
        }, anc.Short));
        tags.Add(new fjp(fhm.PhotometricInterpretation, whiteIsZero ? 1 : 0, anc.Short));
        tags.Add(new fjp(fhm.StripOffsets, 0));
        tags.Add(new fjp(fhm.RowsPerStrip, height));
        tags.Add(new fjp(fhm.StripByteCounts, length));
        if (writeResolution) {
            tags.Add(new fjp(fhm.XResolution, 0, anc.Rational));
            tags.Add(new fjp(fhm.YResolution, 0, anc.Rational));
        }
        bool isGroup3 = this.bkde().bnxp() == 2;
        if (isGroup3) {
            // T4Options bit 0 marks two-dimensional coding and bit 2 marks byte-aligned codes. The
            // tag is added only when at least one bit is set, e.g. 5 when both flags are true.
            int t4Options = twoDimensional ? 1 : 0;
            if (byteAligned) {
                t4Options |= 4;
            }
            if (t4Options != 0) {
                tags.Add(new fjp(fhm.T4Options, t4Options, anc.Long));
            }
        }
        buffer = null;
        // Only this path re-encodes the data, and it overwrites length with the encoded size;
        // StripByteCounts is updated to match.
        if (this.bkde().bnxp() == 3 & byteAligned) {
            RenderContext2 context = RenderContext2.bgwl();
            buffer = pool.Rent(length);
            eis encoder = new eis(context.bgwy(), Header.Default, width, 1, whiteIsZero ? BufferLayout.WhiteIsZero : BufferLayout.BlackIsZero);
            length = encoder.atcw(new DecodeBuffer(context, data), length, height, buffer);
            tags[hjy.bnpc<fjp, fhm>(tags, fhm.StripByteCounts)] = new fjp(fhm.StripByteCounts, length);
        }
        if (isGroup3 && badFaxLines > 0) {
            tags.Add(new fjp(fhm.BadFaxLines, badFaxLines));
        }
        output = this.bkdf();
        // The header is the two-byte byte-order mark, the 16-bit value 42 and the 32-bit offset of
        // the first directory, 8, which directly follows the 8-byte header.
        output.WriteByte(73);
        output.WriteByte(73);
        BinaryIO.biik(output, 42);
        offset = 8;
        BinaryIO.biio(output, offset);
        BinaryIO.biik(output, (ushort)tags.Count);
        // Each directory is a 2-byte count, 12 bytes per entry and a 4-byte next-directory offset.
        // For example, 8 tags place the strip at 8 + 2 + 96 + 4 = 110.
        offset += 2 + 12 * tags.Count + 4;
        tags[hjy.bnpc<fjp, fhm>(tags, fhm.StripOffsets)] = new fjp(fhm.StripOffsets, offset);
        // The two rationals follow the strip data, 8 bytes each. With the strip at 110 and 1000
        // data bytes, XResolution sits at 1110 and YResolution at 1118.
        if (writeResolution) {
            offset += length;
            tags[hjy.bnpc<fjp, fhm>(tags, fhm.XResolution)] = new fjp(fhm.XResolution, offset, anc.Rational);
            offset += 8;
            tags[hjy.bnpc<fjp, fhm>(tags, fhm.YResolution)] = new fjp(fhm.YResolution, offset, anc.Rational);
        }
        for (int i = 0; i < tags.Count; i++) {
            tags[i].azye(output);
        }
        // A next-directory offset of 0 ends the directory chain, so the file holds exactly one
        // image.
        output.WriteByte(0);
        output.WriteByte(0);
        output.WriteByte(0);
        output.WriteByte(0);
        // A rented buffer here holds re-encoded data and is returned to the pool after writing.
        // Otherwise the data is copied straight from the stream's own buffer when it exposes one,
        // or through a temporary rented buffer.
        if (buffer != null) {
            output.Write(buffer, 0, length);
            pool.Return(buffer);
        }
        else {
            ArraySegment<byte> segment;
            if (StreamHelper.rve(data, out segment)) {
                output.Write(segment.Array, segment.Offset, length);
            }
            else {
                buffer = pool.Rent(length);
                try {
                    BinaryIO.bijg(data, buffer, 0, length);
                    output.Write(buffer, 0, length);
                }
                finally {
                    pool.Return(buffer);
                }
            }
        }
        // Written last so the bytes land at the offsets placed in the XResolution and YResolution
        // tags above.
        if (writeResolution) {
            WriteRational(output, horizontalResolution);
            WriteRational(output, verticalResolution);
        }
    }

    public override void Encode(BitmapInfo bitmap, Action<ArraySegment<byte>> progress = null, PixelFormat2 format = PixelFormat2.Default, Adjustment adjustment = null, System.Buffers.ArrayPool<byte> pool = null) {
        throw new NotSupportedException();
    }

    private static void WriteRational(Stream stream, double value) {
        int numerator;
        int denominator;
        ToRational(value, out numerator, out denominator);
        BinaryIO.biio(stream, numerator);
        BinaryIO.biio(stream, denominator);
    }

    /// <summary>
    /// Scales value and denominator by 8 until value reaches 2^28 or the denominator reaches 2^28,
    /// then rounds, so the numerator stays below 2^31. For example, 300 goes through 7 steps to
    /// 629145600 / 2097152. A value of 0 or below keeps denominator 1.
    /// </summary>
    private static void ToRational(double value, out int numerator, out int denominator) {
        denominator = 1;
        if (value > 0D) {
            while (value < 2.68435456E+08 && denominator < 268435456L) {
                value *= 8D;
                denominator = denominator * 8;
            }
        }
        numerator = (int)(value + 0.5);
    }
}

internal sealed class GeneralGraphicsStateOperator : ColorFunctionBase {

    public GeneralGraphicsStateOperator() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace5 GetCategory() {
        return ColorSpace5.d;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsState GetGroup() {
        return GraphicsState.GeneralGraphicsState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int __n6bcef0eff565d4a5ecd1c1fc() {
        return 135;
    }

    /// <summary>
    /// Assumes GetOperandTypes accepted the operands: operand 0 is cast to an array and operand 1
    /// to a number, so other types fail on the cast.
    /// </summary>
    public void Execute(ContentOperandList operands, OperandSink sink) {
        sink.__n213b9588d13bd73e44c688cc((PdfArray)(object)operands[0], ((NumericValue)(object)operands[1]).GetDouble());
    }

    /// <summary>
    /// Declares the expected operand shape, an array followed by a number, matching the casts made
    /// in Execute.
    /// </summary>
    public ErrorInfo GetOperandTypes(ContentOperandList operands) {
        return OperatorFactory.alpn(this, operands, ValueKind.Array, ValueKind.Number);
    }
}

internal sealed class PathConstructionOperator : ColorFunctionBase {

    public PathConstructionOperator() {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace5 GetCategory() {
        return ColorSpace5.c;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public GraphicsState GetGroup() {
        return GraphicsState.PathConstruction;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int __n6bcef0eff565d4a5ecd1c1fc() {
        return 140;
    }

    /// <summary>
    /// Reads operands 0 through 5 as numbers in order and passes all six to the sink, relying on
    /// the six-number check in GetOperandTypes.
    /// </summary>
    public void Execute(ContentOperandList operands, OperandSink sink) {
        sink.__nb0e7fdaea8333843535d55d1(((NumericValue)(object)operands[0]).GetDouble(), ((NumericValue)(object)operands[1]).GetDouble(), ((NumericValue)(object)operands[2]).GetDouble(), ((NumericValue)(object)operands[3]).GetDouble(), ((NumericValue)(object)operands[4]).GetDouble(), ((NumericValue)(object)operands[5]).GetDouble());
    }

    public ErrorInfo GetOperandTypes(ContentOperandList operands) {
        return OperatorFactory.alpn(this, operands, ValueKind.Number, 6);
    }
}
