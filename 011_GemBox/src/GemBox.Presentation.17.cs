/*
 * Gathers several independent internal helpers, and they share no state. An ECDsa adapter sends
 * signing, and some verification, to a certificate object while public data comes from a wrapped
 * key. An XML reader sends extension-list children to handlers by their prefix value. There is a
 * transformable shape base, a bounded step animator, a WMF select-object record, and a writer base
 * that records pages as SkiaSharp pictures. The rest are a fixed-layout header record writer, a
 * progress reporter that raises an event handler, and a grid that fits several image slices to one
 * common size.
 */
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using GemBox.Presentation;

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Lets code that expects the standard ECDsa API sign through a certificate. Key parameters and
/// fallback verification come from the wrapped publicKey, and every operation that needs private
/// key material or a new key throws NotSupportedException.
/// </summary>
internal sealed class EcdsaKeyAlgorithm : ECDsa
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Certificate certificate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ECDsa publicKey;

    internal EcdsaKeyAlgorithm(Certificate certificate, ECDsa publicKey)
    {
        // KeySizeValue must be set first because the next line reads it. LegalKeySizes then allows
        // only that one size, so the base class rejects setting KeySize to any other value.
        this.KeySizeValue = publicKey.KeySize;
        this.LegalKeySizesValue = new KeySizes[] { new KeySizes(this.KeySizeValue, this.KeySizeValue, 0) };
        this.certificate = certificate;
        this.publicKey = publicKey;
    }

    /// <summary>
    /// Importing parameters is refused, so the key stays fixed for the whole life of the instance.
    /// </summary>
    public override void ImportParameters(ECParameters parameters)
    {
        throw new NotSupportedException();
    }

    public override ECParameters ExportParameters(bool includePrivateParameters)
    {
        // Only public parameters can be exported, and they are taken from publicKey.
        if (includePrivateParameters) throw new NotSupportedException();
        return this.publicKey.ExportParameters(includePrivateParameters);
    }

    public override ECParameters ExportExplicitParameters(bool includePrivateParameters)
    {
        if (includePrivateParameters) throw new NotSupportedException();
        return this.publicKey.ExportExplicitParameters(includePrivateParameters);
    }

    /// <summary>
    /// The hash goes to the certificate with two null arguments, and the bytes it returns are the
    /// signature, with no further conversion here.
    /// </summary>
    public override byte[] SignHash(byte[] hash)
    {
        return certificate.__neefcce62f8a59543d607b55e(hash, null, null);
    }

    public override bool VerifyHash(byte[] hash, byte[] signature)
    {
        // When the certificate's check returns true, the certificate does the verification;
        // otherwise the wrapped public key verifies the hash.
        if (certificate.__n617b46c914b1efa97ba2415a())
            return certificate.__nbc3c3c30ac01e41f986bde99(hash, signature, null, null);
        return this.publicKey.VerifyHash(hash, signature);
    }

    /// <summary>
    /// These overrides let the inherited SignData and VerifyData hash through DigestAlgorithm2
    /// under the algorithm's name before calling SignHash or VerifyHash. The name is asserted
    /// non-null.
    /// </summary>
    protected override byte[] HashData(byte[] data, int offset, int count, HashAlgorithmName hashAlgorithm)
        => DigestAlgorithm2.oei(hashAlgorithm.Name!, data, offset, count);

    protected override byte[] HashData(Stream data, HashAlgorithmName hashAlgorithm)
        => DigestAlgorithm2.oei(hashAlgorithm.Name!, data);

    public override void GenerateKey(ECCurve curve)
    {
        throw new NotSupportedException();
    }

    protected override void Dispose(bool disposing)
    {
        // publicKey is owned by this instance and is disposed only on an explicit Dispose; the
        // certificate is never disposed here.
        if (disposing) this.publicKey.Dispose();
        base.Dispose(disposing);
    }
}

#pragma warning disable RCS0056 // A line is too long.

#pragma warning disable RCS0056 // A line is too long.

internal abstract partial class ExtensionListElementBase : jjk
{
    /// <summary>
    /// Receives the collected parser after every read, including reads where no extension list was
    /// found.
    /// </summary>
    protected abstract void EmitResult(ecp p);
    internal ExtensionListElementBase(NodeItem? astObject) : base(astObject) {}
    /// <summary>
    /// Built once per type from five string sets and shared by every instance through the override
    /// below.
    /// </summary>
    private static readonly iwo supportedNamespaces = iwo.bwvu(new IEnumerable<string>[] { fum.bcuz, KeyNameRegistry.apys, bfd.yec, hpc.boqy, ResourceNames2.beaa });
    [SpecialName] protected override ResourceLoader __ne031907c2ee4b1bbba445dc8() { throw new NotSupportedException(); }
    protected override iwo __n60868e89e07ddcab31cb2d8a() => supportedNamespaces;

    /// <summary>
    /// The parser is created before the element test, so EmitResult always gets an instance, even
    /// an empty one. Children are read only when the element's sgu value is "a" and its name text
    /// is "extLst". Each child goes to bfjf, bfjg or bfjh by its sgu value ("a", "a14" or "lc");
    /// children with any other value are skipped. The using block disposes the child enumerator
    /// even if a handler throws.
    /// </summary>
    protected sealed override void __n3feeae33f01038b13b820d0b(XmlElementNode? reader)
    {
        var tableCellPropertiesExtensionsParser = new ecp();
        if (reader!.bvwu().sgu() == "a" && (string)reader.bvwu() == "extLst")
        {
            using (var elementReader = reader.bvxe())
            {
                while (elementReader.MoveNext())
                {
                    var localReader = elementReader.Current;
                    switch (localReader.bvwu().sgu())
                    {
                        case "a":
                            bfjf(localReader, tableCellPropertiesExtensionsParser);
                            break;

                        case "a14":
                            bfjg(localReader, tableCellPropertiesExtensionsParser);
                            break;

                        case "lc":
                            bfjh(localReader, tableCellPropertiesExtensionsParser);
                            break;
                    }
                }
            }
        }
        EmitResult(tableCellPropertiesExtensionsParser);
    }
}

#pragma warning disable RCS0056 // A line is too long.

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Returns fixed descriptor text and passes 0 to the base constructor. GetNote gives an empty
/// string rather than null.
/// </summary>
internal sealed class PresentationResourceDescriptor : ResourceDescriptor
{
    internal PresentationResourceDescriptor(DefinitionContext? coreProperties) : base(coreProperties, 0) { }

    [SpecialName] public override string? GetDisplayName() => "Microsoft Corporation - Developer Tools";
    [SpecialName] public override string? GetDescription() => "Microsoft Windows Vista";
    [SpecialName] public override string? GetCategory() => "Microsoft Office PowerPoint";
    [SpecialName] public override string? GetNote() => string.Empty;
}

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Pairs an origin context with a 3x2 matrix. ApplyTransform asks the derived type for a
/// transformed copy and never changes this instance.
/// </summary>
internal abstract class ShapeData2 : Transform2
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BoundsContext origin;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly Matrix3x2 Transform;

    private protected abstract ShapeData2 CreateTransformed(in Bounds3 geometry, in Matrix3x2 transformMatrix);

    protected ShapeData2(BoundsContext origin, in Matrix3x2 transform)
    {
        this.origin = origin;
        this.Transform = transform;
    }

    public BoundsContext GetParentNode() => origin;

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this returns false, leaving resultShape untouched,
    /// when the origin is adozc, or when parentRealOrigin is not adozc and the matrix is the
    /// identity. Otherwise the provider is called with false before its two values are read, and
    /// those values build the new shape.
    /// </summary>
    internal sealed override bool ApplyTransform<TBoundsProvider>(ref TBoundsProvider provider, BoundsContext parentRealOrigin, ref Transform2 resultShape)
    {
        if (GetParentNode() == BoundsContext.adozc || parentRealOrigin != BoundsContext.adozc && this.Transform.IsIdentity)
        {
            return false;
        }

        provider.__n7a2fb2ed51f1a52e4c604031(false);
        resultShape = this.CreateTransformed(provider.__ndefb53d45c90311eca0c3602(), provider.__n591a572a6c7e81ffa37c42d6());
        return true;
    }
}

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Moves a float value within fixed bounds toward the point where a measured value, set by the
/// caller through SetLastValue, meets the limit. Advance never changes lastValue itself, so the
/// caller must store a new measurement between calls.
/// </summary>
internal sealed class StepAnimator
{
    private bool restart;
    private float step;
    private float value;
    private float target;
    private readonly float minimum;
    private readonly float maximum;
    private double lastValue;
    private double previousValue;
    private readonly double limit;
    private readonly bool usesDuration;

    public StepAnimator(long initial, float previousX, int offsetMin, int offsetMax, int offset)
    {
        // A nonzero initial value marks duration mode and becomes the limit. Otherwise previousX
        // is the limit if it is positive, else 40; for example, initial 0 with previousX -5 gives
        // a limit of 40.
        bool flag = initial != 0L;
        this.SetRestart(true);
        this.SetStep(10f);
        this.minimum = (float)offsetMin;
        this.maximum = (float)offsetMax;
        // The starting value is offset passed through acyp with the bounds. The target starts
        // equal to it, so the first secant step has no spread.
        this.SetValue(AlphaPremultiplier.acyp((float)offset, (float)offsetMin, (float)offsetMax));
        this.SetTarget(this.GetValue());
        this.limit = (double)(flag ? initial : ((previousX > 0f) ? previousX : 40f));
        this.SetLastValue(0.0);
        this.SetPreviousValue(0.0);
        this.usesDuration = flag;
    }

    public bool IsRestart() => restart;
    public void SetRestart(bool value) => restart = value;

    public float GetStep() => step;
    public void SetStep(float value) => step = value;

    public float GetValue() => value;
    public void SetValue(float value) => this.value = value;

    public float GetTarget() => target;
    public void SetTarget(float value) => target = value;

    public float GetMinimum() => minimum;

    public float GetMaximum() => maximum;

    public double GetLastValue() => lastValue;
    public void SetLastValue(double value) => lastValue = value;

    public double GetPreviousValue() => previousValue;
    public void SetPreviousValue(double value) => previousValue = value;

    public double GetLimit() => limit;

    public bool UsesDuration() => usesDuration;

    /// <summary>
    /// This is a secant step. Target and previousValue hold the prior value and its measurement,
    /// and value and lastValue hold the current ones.
    /// </summary>
    public float Advance()
    {
        float num;
        if (this.IsRestart())
        {
            // The first call after a restart has no prior sample, so it moves by the stored step
            // (10 at construction). The step is negated when the measurement is already above the
            // limit.
            num = ((this.GetLastValue() > this.GetLimit()) ? (-this.GetStep()) : this.GetStep());
            this.SetRestart(false);
        }
        else if (this.GetLastValue() != this.GetPreviousValue())
        {
            // Worked example: limit 40, last 30, previous 20, target 5, value 10 gives
            // (40-30)/(20-30)*(5-10) = 5. The inequality test above keeps the divisor from being
            // zero.
            num = (float)((this.GetLimit() - this.GetLastValue()) / (this.GetPreviousValue() - this.GetLastValue()) * (double)(this.GetTarget() - this.GetValue()));
        }
        else
        {
            // Two equal measurements give no slope, so the value holds still.
            num = 0f;
        }
        // The step goes through acyp with -30 and 30, and then the current sample becomes the
        // prior one before the value moves and is bounded again by minimum and maximum.
        this.SetStep(AlphaPremultiplier.acyp(num, -30f, 30f));
        this.SetTarget(this.GetValue());
        this.SetPreviousValue(this.GetLastValue());
        this.SetValue(AlphaPremultiplier.acyp(this.GetValue() + this.GetStep(), this.GetMinimum(), this.GetMaximum()));
        return this.GetValue();
    }
}

#pragma warning disable RCS0056 // A line is too long.

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Holds the frame data, part and group shape for one piece of work. slide starts unassigned until
/// SetSlide is called, even though its type is not nullable.
/// </summary>
internal sealed class ShapeContext
{
    private GraphicFrameData? document;
    private EmbeddedPart slide;
    private GroupShape? shape;

    public ShapeContext() { }

    public GraphicFrameData? GetDocument() => document;
    public void SetDocument(GraphicFrameData? value) => document = value;

    public EmbeddedPart GetSlide() => slide;
    public void SetSlide(EmbeddedPart value) => slide = value;

    internal GroupShape? Shape
    {
        get => shape;
        set => shape = value;
    }
}

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// The record body is one 16-bit object index. Reading takes only that field, while writing first
/// lets the base write its own part.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SELECTOBJECT, Size = 4)]
internal sealed class WmfSelectObjectRecord : WmfRecordBase
{
    private ushort objectIndex;

    public WmfSelectObjectRecord() { }

    public ushort GetObjectIndex() => objectIndex;
    public void SetObjectIndex(ushort value) => objectIndex = value;

    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
    {
        this.SetObjectIndex(reader.ReadUInt16());
    }

    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
    {
        // The base part must be written before the index so the bytes come out in record order.
        base.__n4566adbcecd4dc6d93a4fb75(writer);
        writer.Write(this.GetObjectIndex());
    }

    protected override void AppendDescription(StringBuilder stringBuilder)
    {
        base.AppendDescription(stringBuilder);
        stringBuilder.AppendLine("ObjectIndex: " + this.GetObjectIndex().ToString());
    }

    public override void Accept(RecordVisitor wmfPlayer)
    {
        // Playback passes the stored index to the visitor's bndv.
        wmfPlayer.bndv(GetObjectIndex());
    }
}

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Base for writers that turn pages of a Document2 into output. Derived types choose the target in
/// Write, and these helpers give page bounds and recorded drawings.
/// </summary>
internal abstract class DocumentWriterBase : ContentRenderer
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected readonly CanvasRenderer context;

    protected DocumentWriterBase(CanvasRenderer writingOptions)
    {
        this.context = writingOptions;
    }
    public abstract void Write(Document2 fileGraphics, string outputPathOrName, Stream? outputStream);

    protected static SKRect GetBounds(Document2 fileGraphics, int imageIndex, object? state)
    {
        // When uqx() reports the clip as empty, this returns SKRect.Empty. Otherwise the rectangle
        // runs from the left and top insets to the page size minus the right and bottom insets.
        // For example, uqp 10, uqr 20, uqt 30 and uqv 40 on a page whose arej is 800 and arel 600
        // give left 10, top 20, right 770, bottom 560.
        Padding clipRect = fileGraphics.__n4367f3b3291ec88e861b1253(imageIndex, state);
        if (clipRect.uqx())
            return SKRect.Empty;

        PageSize pageSize = fileGraphics.__naee5689871e425dcc43af8f8(imageIndex);
        return new SKRect(
            (float)clipRect.uqp(),
            (float)clipRect.uqr(),
            (float)(pageSize.arej() - clipRect.uqt()),
            (float)(pageSize.arel() - clipRect.uqv()));
    }

    /// <summary>
    /// Records the whole page at its size, starting at the origin. The canvas is disposed before
    /// EndRecording, and the recorder is disposed on return. The returned picture belongs to the
    /// caller.
    /// </summary>
    protected static SKPicture? RecordPicture(Document2 fileGraphics, int imageIndex, object? state)
    {
        var pictureRecorder = new SKPictureRecorder();
        using var _ = pictureRecorder;
        var size = (SKSize)fileGraphics.__naee5689871e425dcc43af8f8(imageIndex);
        using (var canvas = pictureRecorder.BeginRecording(new SKRect(0f, 0f, size.Width, size.Height)))
        {
            fileGraphics.__nc1930af476c8550265898bea(imageIndex, canvas, state);
        }
        return pictureRecorder.EndRecording();
    }
}

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Keeps a name, its header fields and the owning part, and writes them as one fixed-order binary
/// record through the part's kvr() writer.
/// </summary>
internal abstract class ElementBase : HeaderBase
{
    private RenderContext packagePart;

    internal ElementBase(string? name, RenderContext packagePart)
    {
        this.packagePart = packagePart;
        this.avpd(name);
        InitializeDefaults();
    }

    internal RenderContext GetDocument() => this.packagePart;

    /// <summary>
    /// Three fields start at uint.MaxValue, Guid fields start at Guid.Empty, compression starts at
    /// DE_BLACK, and the numeric fields start at zero.
    /// </summary>
    private void InitializeDefaults()
    {
        this.avpo(uint.MaxValue);
        this.avpk(uint.MaxValue);
        this.avpm(uint.MaxValue);
        this.avpq(Guid.Empty);
        this.avpi(CompressionType.DE_BLACK);
        this.avpu(0);
        this.avpq(Guid.Empty);
        this.avps(0);
        this.avpw(0UL);
    }

    internal void WriteRecord()
    {
        var stringBuilder = this.packagePart.kvr();

        int i = 0;
        // The name is written one UTF-16 code unit at a time, then zero units pad it to 32. A name
        // of 32 or more units gets no padding.
        foreach (ushort c in this.avoo.ToCharArray())
        {
            stringBuilder.bktj(c);
            i++;
        }
        for (; i < 32; i++)
            stringBuilder.bktj(0);

        // The order and widths here set the record layout: one 16-bit value, two bytes, three
        // 32-bit values, a GUID, a 32-bit value, 16 zero bytes, a 32-bit value and a 64-bit value.
        stringBuilder.bktj(this.avpe());
        stringBuilder.bkti((byte)this.avpf());
        stringBuilder.bkti((byte)this.avph());
        stringBuilder.bktk(this.avpj());
        stringBuilder.bktk(this.avpl());
        stringBuilder.bktk(this.avpn());
        stringBuilder.bktm(this.avpp().ToByteArray());
        stringBuilder.bktk(this.avpr());
        stringBuilder.bktm(new byte[16]);
        stringBuilder.bktk(this.avpt());
        stringBuilder.bktl(this.avpv());
    }

    internal virtual void OnBeforeWrite() { }
}

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Turns progress reports into OperationProgressChanged events on the given handler. The base
/// learns whether a handler exists through progressChanged != null.
/// </summary>
internal sealed class ExportOptions2 : ProgressTrackerBase
{
    private readonly EventHandler<OperationProgressChangedEventArgs>? progressChanged;

    public ExportOptions2(EventHandler<OperationProgressChangedEventArgs>? progressChanged, object sender, object? data, int v = 0) : base(progressChanged != null, sender, data, v)
    {
        this.progressChanged = progressChanged;
    }

    protected override void ReportProgress(int percentProgress, out bool wasCancelled)
    {
        // The handler is dereferenced with !, so this expects a handler to be present. The event's
        // sender is progressContext, and cancellation is read back from the args after the handler
        // returns.
        var eventArgs = new OperationProgressChangedEventArgs(percentProgress, this.progressLabel!);
        this.progressChanged!(this.progressContext!, eventArgs);
        wasCancelled = eventArgs.cddu();
    }
}

#pragma warning disable RCS0056 // A line is too long.

/// <summary>
/// Makes several single-level image slices appear as one grid of the largest width and height. Each
/// slice gets whole-number scale factors, and per-image calls go to the slice with its stored image
/// index.
/// </summary>
internal sealed class SliceGridMetrics : IGeometryProcessor, IGridMetrics
{
    private readonly int maxWidth;
    private readonly int maxHeight;
    private readonly int count;
    private readonly System.Collections.Generic.IList<ImageSourceBase?> slices;
    private readonly System.Collections.Generic.IList<int> imageIndices;
    private readonly int[] horizontalFactors;
    private readonly int[] verticalFactors;

    public SliceGridMetrics(System.Collections.Generic.IList<ImageSourceBase?> aspectRatios, System.Collections.Generic.IList<int> imageIndices)
    {
        this.slices = aspectRatios;
        this.imageIndices = imageIndices;

        // Slice i is always paired with imageIndices[i], so both lists must be the same length.
        if (this.slices.Count != this.imageIndices.Count)
            throw new System.ArgumentException("Aspect ratio and image indices lists have different count.");

        this.count = aspectRatios.Count;
        this.horizontalFactors = new int[this.count];
        this.verticalFactors = new int[this.count];

        for (int i = 0; i < this.count; i++)
        {
            // Each slice must report CountCombined 1 and both origin values 0 for its index.
            if (
                aspectRatios[i]!.CountCombined() != 1 ||
                aspectRatios[i]!.__n4deee6245fa8fa132d2a4a04(imageIndices[i]) != 0 ||
                aspectRatios[i]!.__nebfe7877b73aaf5d75cbb495(imageIndices[i]) != 0
            )
                throw new System.ArgumentException("Each slice should have dimensions equal to 1, and its origin equal to zero.");
        }

        int maxWidth = 0;
        int maxHeight = 0;

        for (int i = 0; i < this.count; i++)
        {
            if (aspectRatios[i]!.GetSpan(imageIndices[i]) > maxWidth)
                maxWidth = aspectRatios[i]!.GetSpan(imageIndices[i]);

            if (aspectRatios[i]!.GetCapacity(imageIndices[i]) > maxHeight)
                maxHeight = aspectRatios[i]!.GetCapacity(imageIndices[i]);
        }

        this.maxWidth = maxWidth;
        this.maxHeight = maxHeight;

        for (int i = 0; i < this.count; i++)
        {
            // Each factor is the ceiling of the maximum divided by the slice's size; a size of 0
            // throws DivideByZeroException. With max 10 and span 4 the factor is 3, and ceil(10/3)
            // = 4 matches, so it is accepted. With span 6 the factor is 2, and ceil(10/2) = 5 does
            // not match 6, so the constructor throws.
            this.horizontalFactors[i] = (maxWidth + aspectRatios[i]!.GetSpan(imageIndices[i]) - 1) / aspectRatios[i]!.GetSpan(imageIndices[i]);
            this.verticalFactors[i] = (maxHeight + aspectRatios[i]!.GetCapacity(imageIndices[i]) - 1) / aspectRatios[i]!.GetCapacity(imageIndices[i]);

            if ((maxWidth + this.horizontalFactors[i] - 1) / this.horizontalFactors[i] != aspectRatios[i]!.GetSpan(imageIndices[i]) || (maxHeight + this.verticalFactors[i] - 1) / this.verticalFactors[i] != aspectRatios[i]!.GetCapacity(imageIndices[i]))
                throw new System.InvalidOperationException("Slice transition animation cannot preserve accurate form of sub slices.");
        }
    }

    /// <summary>
    /// Every margin reports the maximum width or height; the values from height through length are
    /// fixed at zero.
    /// </summary>
    [SpecialName] public int __n79fe913e2a133ecaacc6190f() => this.maxWidth;
    [SpecialName] public int GetRowCount() => this.maxHeight;
    [SpecialName] public int GetLeftMargin() => this.maxWidth;
    [SpecialName] public int GetTopMargin() => this.maxHeight;
    [SpecialName] public int GetRightMargin() => this.maxWidth;
    [SpecialName] public int GetBottomMargin() => this.maxHeight;
    [SpecialName] public int __n25993909f2edaca46186fab7() => this.count;
    [SpecialName] public int GetHeight() => 0;
    [SpecialName] public int GetDepth() => 0;
    [SpecialName] public int GetFlags() => 0;
    [SpecialName] public int GetStride() => 0;

    [SpecialName] public int GetLength() => 0;


    /// <summary>
    /// These return the horizontal and vertical factors computed for each slice.
    /// </summary>
    public int GetItemAt(int index) => this.horizontalFactors[index];
    public int GetOffsetOf(int index) => this.verticalFactors[index];

    public int GetValueAt(int pixelX, int imageIndex) => this.slices[imageIndex]!.GetValueAt(pixelX, this.imageIndices[imageIndex]);
    public int GetIndexOf(int pixelY, int imageIndex) => this.slices[imageIndex]!.GetIndexOf(pixelY, this.imageIndices[imageIndex]);

    public int GetSpan(int imageIndex) => this.slices[imageIndex]!.GetSpan(this.imageIndices[imageIndex]);
    public int GetCapacity(int imageIndex) => this.slices[imageIndex]!.GetCapacity(this.imageIndices[imageIndex]);

    public int GetOrdinal(int imageIndex) => this.slices[imageIndex]!.GetOrdinal(this.imageIndices[imageIndex]);
    public int MapIndex(int imageIndex) => this.slices[imageIndex]!.MapIndex(this.imageIndices[imageIndex]);

    public ContentNode ApplyTransform(ContentNode pixels, int imageIndex) => this.slices[imageIndex]!.ApplyTransform(pixels, this.imageIndices[imageIndex]);
    public ContentNode ConcatTransform(ContentNode pixels, int imageIndex) => this.slices[imageIndex]!.ConcatTransform(pixels, this.imageIndices[imageIndex]);

    /// <summary>
    /// Resets every slice in turn, and a null entry throws.
    /// </summary>
    public void Reset2()
    {
        foreach (var aspectRatio in this.slices)
            aspectRatio!.Reset2();
    }

    public bool IsSupported(int imageIndex) => false;

    /// <summary>
    /// Only the origin (0, 0) is accepted, matching the zero origins checked in the constructor.
    /// </summary>
    public void SetValueAt(int imageLeft, int imageTop)
    {
        if (imageLeft != 0 || imageTop != 0)
            throw new System.ArgumentException();
    }

    public void Reset() => throw new fxm();
    /// <summary>
    /// Sets a given matrix to (0, 0) in place, or returns a new one. Together with the zero origins
    /// below and Combine's (1, 1), this makes the grid look like one combined item at the origin.
    /// </summary>
    public Matrix Transform(Matrix point) { if (point != null) { point.axoc = 0; point.axod = 0; return point; } return new Matrix(0, 0); }
    public int __n4deee6245fa8fa132d2a4a04(int imageIndex) => 0;
    public int __nebfe7877b73aaf5d75cbb495(int imageIndex) => 0;
    public Matrix Combine(Matrix dimentions) { if (dimentions != null) { dimentions.axoc = 1; dimentions.axod = 1; return dimentions; } return new Matrix(1, 1); }
    public int CountCombined() => 1;

    public override string ToString()
    {
        // Lists both maxima and then each slice's own text, with an empty entry for a null slice.
        var text = "Max Width: " + this.maxWidth + " Max Height: " + this.maxHeight;

        for (int i = 0; i < this.count; i++)
            text += " Image slice: " + i + " result: " + this.slices[i]?.ToString();

        return text;
    }
}
