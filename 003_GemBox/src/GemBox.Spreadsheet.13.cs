/*
 * Gathers several small helpers used by the spreadsheet and PDF layers: binary record types, a
 * pattern description, font-flag and bounds extensions, a wrapper over a PDF dictionary with
 * numbering settings, a stack of formula targets, a function token for formulas, an AES block
 * cipher and an IL compiler for PostScript calculator functions. The types mostly do not call one
 * another. Each one reads or writes state it owns or wraps. The order of calls matters in two
 * places: ShapeCollector pops frames in the reverse order they were pushed, and PostScriptEmitter
 * emits IL in the same order the expression tree is walked.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using External.NPOI.SS.Formula.PTG;
using GemBox.Pdf.Functions;

#pragma warning disable HAA0101, HAA0302, HAA0401, HAA0505, HAA0601, HAA0602, HAA0603, HAA0604, HAA0609, HAA0610

/// <summary>
/// Record with id 177 whose whole payload is one unsigned 32-bit offset. The reading constructor
/// fills it from the reader, and ProcessRecord writes the same value back.
/// </summary>
internal sealed class StreamOffsetSnapshot : RecordBase4 {
    uint streamOffset;

    /// <summary>
    /// Takes the value from source.bmzj() straight away, so the reader must be positioned at this
    /// record's payload.
    /// </summary>
    public StreamOffsetSnapshot(BinaryRecordReader source) {
        SetStreamOffset(source.bmzj());
    }
    public StreamOffsetSnapshot() {
    }

    /// <summary>
    /// Fixed id that tells this record apart from other RecordBase4 types.
    /// </summary>
    [SpecialName]
    public override int GetRecordId() {
        return 177;
    }
    public uint GetStreamOffset() {
        return streamOffset;
    }
    public void SetStreamOffset(uint value) {
        streamOffset = value;
    }
    /// <summary>
    /// The payload is only the stored offset, with no header fields.
    /// </summary>
    protected override void ProcessRecord(BinaryBitWriter wtr) {
        wtr.Write(GetStreamOffset());
    }
}

/// <summary>
/// Pattern whose two transform operations both delegate to static PatternOperations helpers. Its
/// own code only adds the text rendering of the base class's point arrays.
/// </summary>
internal sealed class IndexedSpanPattern : BaseTransformPattern {
    protected internal IndexedSpanPattern(IBitSet points, Jp2Header boundsProvider) : base(points, boundsProvider) {
    }

    public static IBitSet Create(IBitSet points, Jp2Header boundsProvider) {
        return new IndexedSpanPattern(points, boundsProvider);
    }

    public override LayoutResult ApplyPrimary(LayoutResult p1, int p2) {
        return PatternOperations.__n512653aa745693133ed2ae94(p1, p2);
    }
    public override LayoutResult __n1633054359b358bafe5b841a(LayoutResult p1, int p2) {
        return PatternOperations.__n1633054359b358bafe5b841a(p1, p2);
    }
    /// <summary>
    /// Builds a count section and three parallel lists from the base arrays znf, zng and znh. Each
    /// list holds the first znl entries, and the four parts are joined with the base separator zmw.
    /// </summary>
    public override string ToString() {
        int i;
        StringBuilder psb = new StringBuilder(StringTable.GetLabel(-535566518)).Append(Convert.ToString(znl));
        StringBuilder pXv = new StringBuilder(StringTable.GetLabel(-535566495));
        StringBuilder pYv = new StringBuilder(StringTable.GetLabel(-535566699));
        StringBuilder pTypes = new StringBuilder(StringTable.GetLabel(-535566471));
        // Only indexes below znl are read, so the three arrays must hold at least znl entries
        // each.
        for(i = 0; i < znl; i++) {
            // The separator goes before every item except the first, so three entries give item,
            // sep, item, sep, item. With znl of 0, each list holds only its opening label and the
            // closing parenthesis.
            if(i != 0) {
                pXv.Append(StringTable.GetLabel(-535621664));
                pYv.Append(StringTable.GetLabel(-535621664));
                pTypes.Append(StringTable.GetLabel(-535621664));
            }
            pXv.Append(Convert.ToString(znf[i]));
            pYv.Append(Convert.ToString(zng[i]));
            pTypes.Append(Convert.ToString(znh[i]));
        }
        // Each list opens with a label and is closed here with a parenthesis, and the whole string
        // is closed with a square bracket below.
        pXv.Append(')');
        pYv.Append(')');
        pTypes.Append(')');
        return new StringBuilder(StringTable.GetLabel(-535566713)).Append(psb).Append(BaseTransformPattern.zmw).Append(StringTable.GetLabel(-535569822)).Append(pXv).Append(BaseTransformPattern.zmw).Append(StringTable.GetLabel(-535569822)).Append(pYv).Append(BaseTransformPattern.zmw).Append(StringTable.GetLabel(-535569822)).Append(pTypes).Append(']').ToString();
    }
}

internal static class FlagsExtensions {
    public static bool IsSymbolic(this FontFlags flags) {
        return (flags & FontFlags.Symbolic) != 0;
    }
    public static FontFlags WithSymbolic(this FontFlags flags, bool symbolic) {
        // Sets one of the two bits and clears the other, so both are never set together.
        if(!symbolic)
            return (flags & ~FontFlags.Symbolic) | FontFlags.Nonsymbolic;
        return (flags & ~FontFlags.Nonsymbolic) | FontFlags.Symbolic;
    }
    /// <summary>
    /// True only when every bit in required is set. For example, flags A with required A|B gives
    /// false, and a required value of 0 always gives true.
    /// </summary>
    public static bool HasAllFlags(this FontFlags flags, FontFlags required) {
        return (flags & required) == required;
    }
    /// <summary>
    /// True when flags has no bit outside allowed. For example, flags A|C with allowed A|B gives
    /// false, and flags of 0 always gives true.
    /// </summary>
    public static bool IsWithinFlags(this FontFlags flags, FontFlags allowed) {
        return (flags & ~allowed) == 0;
    }
}

internal static class BoundsExtensions {
    /// <summary>
    /// Works on a copy of the bounds from bork, which the generic helper may change through its ref
    /// argument. The result is written back to the caller's struct only when the helper returns
    /// true, so a false return leaves targetBounds exactly as it was. The by-ref generic provider
    /// lets struct providers be passed without boxing.
    /// </summary>
    public static void ApplyBounds<TBoundsProvider>(this ref Brush3 targetBounds, ref TBoundsProvider boundsProvider, ham ptZero) where TBoundsProvider: IDrawable {
        BoundsState newTargetBounds = targetBounds.bork();
        if(newTargetBounds.__n48a2be5ba1780f4bf9022530(ref boundsProvider, ptZero, ref newTargetBounds)) {
            targetBounds = targetBounds.boru(newTargetBounds);
        }
    }
    /// <summary>
    /// Same flow as the Brush3 overload, but the bounds are reached through clei() and stored back
    /// with cles().
    /// </summary>
    public static void ApplyBounds<TRenderBoundsProvider>(this ref Pen renderBounds, ref TRenderBoundsProvider renderBoundsProvider, ham ptZero) where TRenderBoundsProvider: IDrawable {
        BoundsState newTargetBounds = renderBounds.clei().bork();
        if(newTargetBounds.__n48a2be5ba1780f4bf9022530(ref renderBoundsProvider, ptZero, ref newTargetBounds)) {
            renderBounds = renderBounds.cles(newTargetBounds);
        }
    }
}

/// <summary>
/// Base for fixed-layout binary records. Subclasses supply the read and write logic, and the size
/// comes from a SizeAttribute on the concrete type unless GetByteLength is overridden.
/// </summary>
internal abstract class SerializableRecord : IBinaryRecord {
    public abstract void ReadFrom(BinaryReader rdr);
    public abstract void WriteTo(BinaryWriter wtr);

    protected SerializableRecord() {
    }

    public virtual int GetByteLength()
    {
        // Looks at the runtime type, so the attribute must sit on the concrete subclass that is
        // being measured.
        var sizeAttr = GetType().GetCustomAttributes().FirstOrDefault(a => a is SizeAttribute) as SizeAttribute;
        if(sizeAttr != null) {
            // Records marked as variable size must override this method, or any size query on them
            // throws.
            if(sizeAttr.SizeIsVariable)
                throw new NotImplementedException();
            return sizeAttr.Size;
        }
        // A subclass with no SizeAttribute fails here, and the message carries its full type name.
        throw new InvalidFormatException2(StringTable.GetLabel(-535789169) + GetType().ToString() + StringTable.GetLabel(-535789147) );
    }
    /// <summary>
    /// Returns the debug text, not a bare type name: the default AppendDebugString writes the
    /// formatted short type name followed by a line break, and overrides may add more.
    /// </summary>
    public string GetTypeName() {
        StringBuilder sb = new StringBuilder();
        AppendDebugString(sb);
        return sb.ToString();
    }
    public virtual void AppendDebugString(StringBuilder sb) {
        sb.AppendFormat(StringTable.GetLabel(-535789061), GetType().Name).AppendLine();
    }
}

internal sealed partial class PageNumberField : EncodingBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly ValueDescriptor FieldNameKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly ValueDescriptor StyleKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly ValueDescriptor PrefixKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly ValueDescriptor StartKey;

    /// <summary>
    /// Wraps an existing dictionary and makes this wrapper its parent. Every property reads and
    /// writes that same dictionary, with no copy.
    /// </summary>
    PageNumberField(PdfDictionary2 source) {
        cczq = source;
        cczq.Parent = this;
    }

    internal override ObjectCollectionBase Source {
        get {
            return cczq;
        }
    }
    [SpecialName]
    internal override PdfDictionary2 GetContext() {
        return cczq;
    }
    /// <summary>
    /// Builds the four optional key descriptors and registers a factory, so wrappers of this type
    /// can be made around dictionaries found while loading.
    /// </summary>
    static PageNumberField() {
        FieldNameKey = new ValueDescriptor(StringTable.GetLabel(-535777999), ObjectType.Name, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        StyleKey = new ValueDescriptor(StringTable.GetLabel(-535600630), ObjectType.Name, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        PrefixKey = new ValueDescriptor(StringTable.GetLabel(-535600614), ObjectType.String, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        StartKey = new ValueDescriptor(StringTable.GetLabel(-535543832), ObjectType.Number, 383, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        ObjectCollectionBase.RegisterHelper(ControlFactories.shx<PageNumberField>(_ => new PageNumberField(_)));
    }
    /// <summary>
    /// Creates a wrapper over a new dictionary obtained from PdfDictionary2.araa().
    /// </summary>
    public static PageNumberField Create() {
        return new PageNumberField(PdfDictionary2.araa());
    }
    public string FieldName {
        get {
            return ((PdfName)cczq?.aray(FieldNameKey))?.ToString();
        }
    }
    /// <summary>
    /// Compares the stored name with five labels in turn. A missing key, a null dictionary or a
    /// name that matches none of them all give None.
    /// </summary>
    public NumberingStyle GetNumberingStyle() {
        string style = ((PdfName)cczq?.aray(StyleKey))?.ToString();
        if(style == StringTable.GetLabel(-535600462))
            return NumberingStyle.DecimalArabic;
        if(style == StringTable.GetLabel(-535603741))
            return NumberingStyle.UppercaseRoman;
        if(style == StringTable.GetLabel(-535606900))
            return NumberingStyle.LowercaseRoman;
        if(style == StringTable.GetLabel(-535600510))
            return NumberingStyle.UppercaseLetter;
        if(style == StringTable.GetLabel(-535599710))
            return NumberingStyle.LowercaseLetter;
        return NumberingStyle.None;
    }
    /// <summary>
    /// The reverse of GetNumberingStyle. None, or any value outside the five styles, stores null
    /// under the style key. Unlike the getters, this needs a non-null dictionary.
    /// </summary>
    public void SetNumberingStyle(NumberingStyle value) {
        cczq.araz(StyleKey, value switch {
            NumberingStyle.DecimalArabic => PdfName.buvo(StringTable.GetLabel(-535600462)),
            NumberingStyle.UppercaseRoman => PdfName.buvo(StringTable.GetLabel(-535603741)),
            NumberingStyle.LowercaseRoman => PdfName.buvo(StringTable.GetLabel(-535606900)),
            NumberingStyle.UppercaseLetter => PdfName.buvo(StringTable.GetLabel(-535600510)),
            NumberingStyle.LowercaseLetter => PdfName.buvo(StringTable.GetLabel(-535599710)),
            _ => null,
        });
    }
    public string Prefix {
        get {
            return ((GlyphKey)cczq?.aray(PrefixKey))?.ToString();
        }
        set {
            cczq.araz(PrefixKey, GlyphKey.Create(value));
        }
    }
    /// <summary>
    /// Defaults to 1 when the key is absent or the dictionary is null.
    /// </summary>
    public int GetStartValue() {
        return ((CachedNumber)cczq?.aray(StartKey))?.GetInt() ?? 1;
    }
    /// <summary>
    /// A start of 1 is stored as null because the getter already reports 1 for an absent key. So
    /// setting 1 and then reading gives 1, and setting 5 gives 5.
    /// </summary>
    public void SetStartValue(int value) {
        cczq.araz(StartKey, value == 1 ? null : CachedNumber.ValueOf(value));
    }
}

/// <summary>
/// Keeps a stack of frames, one per target, with the set of targets kept alongside in a separate
/// list. Push with AddTarget, work on the top frame, then pop with the same node.
/// </summary>
internal sealed class ShapeCollector {
    IList frames;
    IList targets;
    CellUpdater updater;

    public ShapeCollector(CellUpdater data) {
        updater = data;
        frames = new ArrayList();
        targets = new ArrayList();
    }
    /// <summary>
    /// Null is rejected with an exception. A target already on the stack is refused, and false is
    /// returned, so no target appears twice.
    /// </summary>
    public bool AddTarget(ChildGroupNode doc) {
        if(doc == null) {
            throw new ArgumentException(StringTable.GetLabel(-535697263));
        }
        if(targets.Contains(doc)) {
            return false;
        }
        targets.Add(doc);
        frames.Add(new TargetFrame(doc));
        return true;
    }
    /// <summary>
    /// Works on the most recent frame only. An empty stack throws instead of being ignored.
    /// </summary>
    public void ApplyToLast(Expression viewport) {
        int i = frames.Count;
        if(i < 1) {
            throw new InvalidOperationException(StringTable.GetLabel(-535697232));
        }
        TargetFrame node = (TargetFrame)frames[i - 1];
        node.acyv(viewport);
    }
    /// <summary>
    /// Pops must mirror pushes. The request must be the same reference the top frame returns from
    /// acyr(), or the method throws and leaves both lists unchanged.
    /// </summary>
    public void PopTarget(DependencyNode request) {
        int lastIndex = frames.Count;
        if(lastIndex < 1) {
            throw new InvalidOperationException(StringTable.GetLabel(-535697232));
        }
        lastIndex--;
        TargetFrame node = (TargetFrame)frames[lastIndex];
        if(!ReferenceEquals(request, node.acyr()))
            throw new InvalidOperationException(StringTable.GetLabel(-535697167));
        frames.RemoveAt(lastIndex);
        targets.Remove(request);
    }
    /// <summary>
    /// With no frame pushed this does nothing, unlike ApplyToLast and PopTarget, which throw.
    /// </summary>
    public void ReplaceTop(DependencyNode request) {
        int lastIndex = frames.Count - 1;
        if(lastIndex >= 0) {
            TargetFrame node = (TargetFrame)frames[lastIndex];
            node.acys(request);
        }
    }
    /// <summary>
    /// Does nothing when the stack is empty. Otherwise it records a range on the top frame.
    /// </summary>
    public void ProcessRange(int p, int s, int count, int extSheetIndex, Expression viewport) {
        int lastIndex = frames.Count - 1;
        if(lastIndex >= 0) {
            TargetFrame node = (TargetFrame)frames[lastIndex];
            // Checks reference identity with the shared BlankCellValue.bolx instance. For that
            // instance the raw coordinates go to acyu, and for any other viewport a value is
            // fetched or created through the updater and handed to acys.
            if(ReferenceEquals(viewport, BlankCellValue.bolx)) {
                node.acyu(p, s, count, extSheetIndex);
            } else {
                CellValue3 request = updater.GetOrCreateValue(p, s, count, extSheetIndex, viewport);
                node.acys(request);
            }
        }
    }
}

/// <summary>
/// Formula token for a function call whose argument count is stored in the token. Flags and payload
/// come from IdentifierTable when the function is known.
/// </summary>
internal sealed class CustomFunctionPtg : AbstractFunctionPtg {
    CustomFunctionPtg(int fnId, int flags, byte[] payload, int numOfArgs) : base(fnId, flags, payload, numOfArgs) {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly OperationPtg DefaultFunction;

    static CustomFunctionPtg() {
        DefaultFunction = CreateNamed(StringTable.GetLabel(-535822280), 1);
    }

    /// <summary>
    /// Reads the argument count as one byte, then the function index as a short. This is the same
    /// order Write uses.
    /// </summary>
    public static CustomFunctionPtg Create(IBinaryReader in_) {
        return Create(in_.ReadByte(), (int)in_.ReadShort());
    }
    /// <summary>
    /// A name that IdentifierTable does not know gets function id 255 and the fallback flags and
    /// payload below.
    /// </summary>
    public static CustomFunctionPtg CreateNamed(string ptgName, int numOfArgs) {
        SectionHeader kF = IdentifierTable.cgem(ptgName);
        return Create(numOfArgs, kF?.GetKind() ?? 255, kF);
    }
    static CustomFunctionPtg Create(int numOfArgs, int fnId) {
        SectionHeader kF = IdentifierTable.cgeh(fnId);
        return Create(numOfArgs, fnId, kF);
    }
    /// <summary>
    /// The fallback for an unknown function is flags 32 with a one-byte payload of 32. Known
    /// functions copy their flags and payload from the table entry.
    /// </summary>
    static CustomFunctionPtg Create(int numOfArgs, int fnId, SectionHeader kF) {
        if(kF == null) {
            return new CustomFunctionPtg(fnId, 32, new byte[] { 32 }, numOfArgs);
        } else {
            return new CustomFunctionPtg(fnId, kF.GetFlags(), kF.GetPayload(), numOfArgs);
        }
    }
    /// <summary>
    /// Writes one opcode byte, one argument-count byte and a two-byte index.
    /// </summary>
    public override void Write(BiffWriter out_) {
        out_.WriteByte(34 + cngk());
        out_.WriteByte(_numberOfArgs);
        out_.WriteShort(_functionIndex);
    }
    /// <summary>
    /// 1 + 1 + 2 bytes, matching Write, so it must change if Write changes.
    /// </summary>
    [SpecialName]
    public override int GetDataSize() {
        return 4;
    }
}

/// <summary>
/// AES in ECB mode with no padding. Each block is handled on its own, with no IV, and lengths are
/// never adjusted.
/// </summary>
internal sealed class AesCipher {
    int keyLength = 128 /*bits*/;
    public AesCipher() {

    }
    /// <summary>
    /// Decrypts cipherLength bytes starting at cipherStart. The result has exactly cipherLength
    /// bytes.
    /// </summary>
    internal byte[] Decrypt(byte[] cipherText, int cipherStart, int cipherLength, byte[] key) {
        byte[] plainText = null;

        using(Aes abte = Aes.Create()) {
            abte.Mode = CipherMode.ECB;
            abte.Padding = PaddingMode.None;
            abte.KeySize = keyLength;

            // ECB uses no IV, so null is passed.
            using(ICryptoTransform decryptor = abte.CreateDecryptor(key, null)) {
                using(MemoryStream stream = new MemoryStream(cipherText, cipherStart, cipherLength)) {
                    using(CryptoStream crypto = new CryptoStream(stream, decryptor, CryptoStreamMode.Read)) {
                        plainText = new byte[cipherLength];
                        int read = 0, n;
                        // CryptoStream may return fewer bytes than asked for, so the loop reads
                        // until the buffer is full or Read returns 0. If the stream ends early,
                        // the remaining bytes stay zero.
                        while(read < plainText.Length && (n = crypto.Read(plainText, read, plainText.Length - read)) > 0)
                            read += n;
                    }
                }
            }
        }
        return plainText;
    }
    /// <summary>
    /// With PaddingMode.None, the length of source must be a multiple of the 16-byte AES block. The
    /// output is then exactly as long as the input.
    /// </summary>
    internal byte[] Encrypt(byte[] source, byte[] key) {
        ICryptoTransform encryptor;

        using(Aes abte = Aes.Create()) {
            abte.Mode = CipherMode.ECB;
            abte.Padding = PaddingMode.None;
            abte.KeySize = keyLength;

            encryptor = abte.CreateEncryptor(key, null);
        }

        using(MemoryStream stream = new MemoryStream()) {
            using(CryptoStream crypto = new CryptoStream(stream, encryptor, CryptoStreamMode.Write)) {
                crypto.Write(source, 0, source.Length);
                // Pushes the last block into the memory stream before ToArray reads it.
                crypto.FlushFinalBlock();
            }

            return stream.ToArray();
        }
    }
}

/// <summary>
/// Turns a PostScript calculator expression into one DynamicMethod. Most operators emit a call to a
/// matching method on the evaluator context. The If and ifelse operators instead emit conditional
/// branches around the procedures they inline.
/// </summary>
internal sealed class PostScriptEmitter : IPostScriptVisitor {
    readonly ILGenerator gen;
    readonly PdfPostScriptCalculatorEvaluatorContext evCtx;

    PostScriptEmitter(ILGenerator gen, PdfPostScriptCalculatorEvaluatorContext evCtx) {
        this.gen = gen;
        this.evCtx = evCtx;
    }

    /// <summary>
    /// Walks the expression with this visitor, emitting IL as it goes, then finishes the body with
    /// Ret.
    /// </summary>
    public static Action Compile(EntryData expr, PdfPostScriptCalculatorEvaluatorContext evCtx) {
        // The method takes the context as its only parameter and is attached to the context type.
        // Every Ldarg_0 below therefore loads that context.
        DynamicMethod dm = new DynamicMethod(string.Empty, null, new[] { typeof(PdfPostScriptCalculatorEvaluatorContext) }, typeof(PdfPostScriptCalculatorEvaluatorContext));
        ILGenerator gen = dm.GetILGenerator();
        PostScriptEmitter cmpl = new PostScriptEmitter(gen, evCtx);
        aqp.wcx(expr.byrx(), cmpl);
        gen.Emit(OpCodes.Ret);
        // Binds evCtx as the first argument, so the resulting parameterless Action runs the
        // compiled body against that one context.
        return (Action)dm.CreateDelegate(typeof(Action), evCtx);
    }
    /// <summary>
    /// Runs on the context while compiling, not at run time, so no IL is emitted here.
    /// </summary>
    public void Unknown(EntryData value) {
        evCtx.Unknown(value);
    }
    /// <summary>
    /// Loads the context, emits code that builds the operand from value, then calls the context
    /// method with both.
    /// </summary>
    public void Number(EntryData value) {
        gen.Emit(OpCodes.Ldarg_0);
        PdfPostScriptCalculatorOperand.EmitCreate(value, gen);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobb);
    }
    /// <summary>
    /// Handled on the context while compiling, and emits no IL. The procedure passed here is what
    /// If and ifelse later take back with PopExpression.
    /// </summary>
    public void Expression(EntryData value) {
        evCtx.Expression(value);
    }
    /// <summary>
    /// Every operator below follows the same two-instruction form: load the context, then call the
    /// MethodInfo stored in the lnb field for that operator.
    /// </summary>
    public void Add() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobc);
    }
    public void Sub() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobd);
    }
    public void Mul() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobe);
    }
    public void Div() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobf);
    }
    public void IDiv() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobg);
    }
    public void Mod() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobh);
    }
    public void Neg() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobi);
    }
    public void Abs() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobj);
    }
    public void ceiling() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobk);
    }
    public void floor() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobl);
    }
    public void round() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobm);
    }
    public void truncate() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobn);
    }
    public void Sqrt() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobo);
    }
    public void Sin() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobp);
    }
    public void Cos() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobq);
    }
    public void Atan() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobr);
    }
    public void Exp() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobs);
    }
    public void Ln() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobt);
    }
    public void Log() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobu);
    }
    public void Cvi() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobv);
    }
    public void Cvr() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobw);
    }
    public void Eq() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobx);
    }
    public void Ne() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.coby);
    }
    public void Gt() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cobz);
    }
    public void Ge() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.coca);
    }
    public void Lt() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocb);
    }
    public void Le() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocc);
    }
    public void And() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocd);
    }
    public void Or() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.coce);
    }
    public void Xor() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocf);
    }
    public void Not() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocg);
    }
    public void bitshift() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.coch);
    }
    public void True() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.coci);
    }
    public void @false() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocj);
    }
    /// <summary>
    /// Takes its procedure from the context while compiling, then emits a call to cock that must
    /// leave a value for the branch test.
    /// </summary>
    public void If() {
        EntryData execProc = evCtx.PopExpression();

        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cock);

        Label label1 = gen.DefineLabel();
        // When the value is false, control jumps past the inlined procedure to label1.
        gen.Emit(OpCodes.Brfalse, label1);

        // The procedure is compiled in place by this same visitor, so nested operators emit into
        // the same method.
        aqp.wcx(execProc.byrx(), this);

        gen.MarkLabel(label1);
    }
    /// <summary>
    /// Emits a two-way branch: a false test jumps to label1 and runs the else code, and a true test
    /// runs the first procedure and then jumps past the else code to label2.
    /// </summary>
    public void ifelse() {
        // The first pop becomes the else branch and the second becomes the true branch. Swapping
        // these two lines would swap the branches.
        EntryData elseProc = evCtx.PopExpression();
        EntryData execProc = evCtx.PopExpression();

        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cock);

        Label label1 = gen.DefineLabel();
        gen.Emit(OpCodes.Brfalse, label1);

        aqp.wcx(execProc.byrx(), this);

        Label label2 = gen.DefineLabel();
        // Without this jump, the true path would fall through into the else code.
        gen.Emit(OpCodes.Br, label2);

        gen.MarkLabel(label1);
        aqp.wcx(elseProc.byrx(), this);

        gen.MarkLabel(label2);
    }
    public void Pop() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocl);
    }
    public void Exch() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocm);
    }
    public void Dup() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocn);
    }
    public void Copy() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.coco);
    }
    public void index() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocp);
    }
    public void Roll() {
        gen.Emit(OpCodes.Ldarg_0);
        gen.Emit(OpCodes.Call, PdfPostScriptCalculatorEvaluatorContext.lnb.cocq);
    }
}
