/*
 * Stores a tensor-product patch mesh as one flat list of doubles and converts it to and from the
 * packed bit stream of the shading. Each patch record begins with its shared-edge flag, then
 * coordinate pairs, then colors. A patch with no shared edge carries 16 points and 4 colors. A
 * patch that shares an edge carries 12 points and 2 colors and borrows the other four points and
 * two colors from the patch before it. The Add overloads append records, ReadValues decodes the
 * stream into the same layout, WriteValues encodes it back, and the Enumerator walks the records
 * to build PdfMeshPatch views whose indices point into the list.
 */
namespace GemBox.Pdf.Content.Patterns;

using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// A type-7 (tensor-product patch mesh) shading, with a 4x4 table of control points per patch.
/// </summary>
public sealed class PdfTensorPatchMeshShading : PdfMeshShading, IEnumerable<PdfMeshPatch>
{
    /// <summary>
    /// Registers a factory with PdfBasicCollection that builds this type from a PdfDictionary, so
    /// existing shading dictionaries can be wrapped as this class.
    /// </summary>
    static PdfTensorPatchMeshShading()
        => PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfTensorPatchMeshShading>(dictionary => new PdfTensorPatchMeshShading(dictionary)));

    /// <summary>
    /// Wraps an existing dictionary; the registered factory is the caller.
    /// </summary>
    private PdfTensorPatchMeshShading(PdfDictionary dictionary) : base(dictionary) { }

    /// <summary>
    /// Initializes a new instance of the PdfTensorPatchMeshShading class.
    /// </summary>
    /// <param name="function">The shading functions (<see cref="PdfFunction"/>).</param>
    /// <param name="colorSpace">The color space in which color values are expressed (<see cref="PdfColorSpace"/>).</param>
    public PdfTensorPatchMeshShading(IList<PdfFunction> function = null, PdfColorSpace colorSpace = null)
        : base(PdfShadingType.TensorPatchMesh, function, colorSpace, false) { }

    /// <summary>
    /// Initializes a new instance of the PdfTensorPatchMeshShading class.
    /// </summary>
    /// <param name="bitsPerCoordinate">The number of bits used to represent each coordinate (<see cref="PdfMeshShading.BitsPerCoordinate"/>).</param>
    /// <param name="bitsPerComponent">The number of bits used to represent each color component (<see cref="PdfMeshShading.BitsPerComponent"/>).</param>
    /// <param name="bitsPerFlag">The number of bits used to represent each edge flag (<see cref="BitsPerFlag"/>).</param>
    /// <param name="decodeX">The range for the X coordinate (<see cref="PdfMeshShading.Decode"/>).</param>
    /// <param name="decodeY">The range for the Y coordinate (<see cref="PdfMeshShading.Decode"/>).</param>
    /// <param name="function">The shading functions (<see cref="PdfFunction"/>).</param>
    /// <param name="colorSpace">The color space in which color values are expressed (<see cref="PdfColorSpace"/>).</param>
    public PdfTensorPatchMeshShading(int bitsPerCoordinate, int bitsPerComponent, int bitsPerFlag, PdfNumberRange decodeX, PdfNumberRange decodeY,
        IList<PdfFunction> function = null, PdfColorSpace colorSpace = null)
        : base(PdfShadingType.TensorPatchMesh, function, colorSpace, true)
    {
        // The bit widths are set before Decode; BuildDecodeRanges reads Function and ColorSpace,
        // which the base constructor has already stored.
        SetBitsPerCoordinate(bitsPerCoordinate);
        SetBitsPerComponent(bitsPerComponent);

        // The setter is private, so the flag width can only be given through the constructor.
        BitsPerFlag = bitsPerFlag;
        Decode = PdfMeshShading.BuildDecodeRanges(decodeX, decodeY, Function, ColorSpace);
    }

    /// <summary>
    /// Gets the value specifying the type of shading (<see cref="PdfShadingType"/>).
    /// </summary>
    public override PdfShadingType ShadingType => PdfShadingType.TensorPatchMesh;

    /// <summary>
    /// Gets a value specifying the number of bits used to represent each edge flag.
    /// </summary>
    public int BitsPerFlag
    {
        // Read and write of the flag width go through the base helpers, which store it in the
        // shading.
        get => GetBitsPerFlag();
        private set => SetBitsPerFlag(value);
    }

    /// <summary>
    /// Unions the bounds of every patch. Enumerating an empty shading throws, so this throws as
    /// well.
    /// </summary>
    internal PdfRect GetBounds()
        => PdfRect.Union(this.Select(patch => patch.GetBounds()));

    /// <summary>
    /// Adds a patch that does not share an edge with the previous patch.
    /// </summary>
    public void Add(PdfMeshVertex vertex00, PdfPoint point01, PdfPoint point02, PdfMeshVertex vertex03,
        PdfPoint point13, PdfPoint point23, PdfMeshVertex vertex33,
        PdfPoint point32, PdfPoint point31, PdfMeshVertex vertex30, PdfPoint point20, PdfPoint point10,
        PdfPoint? point11 = null, PdfPoint? point12 = null, PdfPoint? point22 = null, PdfPoint? point21 = null)
    {
        // With a function, each corner carries a single color parameter. Without one, each corner
        // carries a full color in the shading's own color space.
        bool isParametric = HasFunction();
        int componentCount;
        ValueList<double> data;
        PdfPoint point;

        if (isParametric)
        {
            if (!vertex00.IsColorParametric) throw new ArgumentException(@"The vertex color is not parametric.", nameof(vertex00));
            if (!vertex03.IsColorParametric) throw new ArgumentException(@"The vertex color is not parametric.", nameof(vertex03));
            if (!vertex33.IsColorParametric) throw new ArgumentException(@"The vertex color is not parametric.", nameof(vertex33));
            if (!vertex30.IsColorParametric) throw new ArgumentException(@"The vertex color is not parametric.", nameof(vertex30));

            componentCount = 0;
            // 37 values are the flag, 16 points of two coordinates each (32), and one parameter
            // for each of the 4 corners.
            data = ReserveValues(37);
        }
        else
        {
            if (vertex00.IsColorParametric) throw new ArgumentException(@"The vertex color is parametric.", nameof(vertex00));
            if (vertex03.IsColorParametric) throw new ArgumentException(@"The vertex color is parametric.", nameof(vertex03));
            if (vertex33.IsColorParametric) throw new ArgumentException(@"The vertex color is parametric.", nameof(vertex33));
            if (vertex30.IsColorParametric) throw new ArgumentException(@"The vertex color is parametric.", nameof(vertex30));

            var shadingColorSpace = ColorSpace;

            // The color space must be the same instance as the shading's; an equal but separate
            // instance is rejected.
            if (!ReferenceEquals(vertex00.Color.Space, shadingColorSpace)) throw new ArgumentException(@"The vertex color space does not match the shading color space.", nameof(vertex00));
            if (!ReferenceEquals(vertex03.Color.Space, shadingColorSpace)) throw new ArgumentException(@"The vertex color space does not match the shading color space.", nameof(vertex03));
            if (!ReferenceEquals(vertex33.Color.Space, shadingColorSpace)) throw new ArgumentException(@"The vertex color space does not match the shading color space.", nameof(vertex33));
            if (!ReferenceEquals(vertex30.Color.Space, shadingColorSpace)) throw new ArgumentException(@"The vertex color space does not match the shading color space.", nameof(vertex30));

            componentCount = shadingColorSpace.ColorantCount;
            // With 3 colorants: 1 flag + 32 coordinates + 4 × 3 components = 45 values.
            data = ReserveValues(33 + 4 * componentCount);
        }

        // The None flag marks a full 16-point record; the Enumerator and WriteValues branch on it.
        data.Add((int)PdfMeshSharedEdge.None);

        // The 12 boundary points are stored in the order 00, 01, 02, 03, 13, 23, 33, 32, 31, 30,
        // 20, 10, which is the order ReadValues decodes them and WriteValues emits them.
        data.Add(vertex00.Point.X);
        data.Add(vertex00.Point.Y);

        data.Add(point01.X);
        data.Add(point01.Y);

        data.Add(point02.X);
        data.Add(point02.Y);

        data.Add(vertex03.Point.X);
        data.Add(vertex03.Point.Y);

        data.Add(point13.X);
        data.Add(point13.Y);

        data.Add(point23.X);
        data.Add(point23.Y);

        data.Add(vertex33.Point.X);
        data.Add(vertex33.Point.Y);

        data.Add(point32.X);
        data.Add(point32.Y);

        data.Add(point31.X);
        data.Add(point31.Y);

        data.Add(vertex30.Point.X);
        data.Add(vertex30.Point.Y);

        data.Add(point20.X);
        data.Add(point20.Y);

        data.Add(point10.X);
        data.Add(point10.Y);

        // An omitted inner point is stored as a NaN pair. WriteValues and EnumerateCoordinates
        // later fill it with an interpolated point.
        if (point11 != null)
        {
            point = point11.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        if (point12 != null)
        {
            point = point12.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        if (point22 != null)
        {
            point = point22.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        if (point21 != null)
        {
            point = point21.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        // Corner colors start at offset 33 in the order 00, 03, 33, 30. The Enumerator relies on
        // this when it places color 00 at +33 and color 03 one color further on.
        if (isParametric)
        {
            data.Add(vertex00.ColorParameter);
            data.Add(vertex03.ColorParameter);
            data.Add(vertex33.ColorParameter);
            data.Add(vertex30.ColorParameter);
        }
        else
        {
            var color = vertex00.Color;

            for (int i = 0; i < componentCount; i++)
                data.Add(color[i]);

            color = vertex03.Color;

            for (int i = 0; i < componentCount; i++)
                data.Add(color[i]);

            color = vertex33.Color;

            for (int i = 0; i < componentCount; i++)
                data.Add(color[i]);

            color = vertex30.Color;

            for (int i = 0; i < componentCount; i++)
                data.Add(color[i]);
        }
    }

    /// <summary>
    /// Adds a patch that shares an edge with the previous patch.
    /// </summary>
    public void Add(PdfMeshSharedEdge edgeFlag, PdfPoint point13, PdfPoint point23,
        PdfMeshVertex vertex33, PdfPoint point32, PdfPoint point31,
        PdfMeshVertex vertex30, PdfPoint point20, PdfPoint point10,
        PdfPoint? point11 = null, PdfPoint? point12 = null, PdfPoint? point22 = null, PdfPoint? point21 = null)
    {
        // Only Edge1 to Edge3 are accepted here; None belongs to the other overload.
        if (edgeFlag is < PdfMeshSharedEdge.Edge1 or > PdfMeshSharedEdge.Edge3)
            throw new ArgumentOutOfRangeException(nameof(edgeFlag), edgeFlag, FormatHelpers.FormatPairValues(PdfMeshSharedEdge.Edge1, PdfMeshSharedEdge.Edge3));

        bool isParametric = HasFunction();
        int componentCount;
        ValueList<double> data;

        if (isParametric)
        {
            if (!vertex33.IsColorParametric) throw new ArgumentException(@"The vertex color is not parametric.", nameof(vertex33));
            if (!vertex30.IsColorParametric) throw new ArgumentException(@"The vertex color is not parametric.", nameof(vertex30));

            componentCount = 0;
            // 27 values are the flag, 8 boundary and 4 inner points (24 coordinates), and two
            // corner parameters.
            data = ReserveValues(27);
        }
        else
        {
            if (vertex33.IsColorParametric) throw new ArgumentException(@"The vertex color is parametric.", nameof(vertex33));
            if (vertex30.IsColorParametric) throw new ArgumentException(@"The vertex color is parametric.", nameof(vertex30));

            var shadingColorSpace = ColorSpace;

            if (!ReferenceEquals(vertex33.Color.Space, shadingColorSpace)) throw new ArgumentException(@"The vertex color space does not match the shading color space.", nameof(vertex33));
            if (!ReferenceEquals(vertex30.Color.Space, shadingColorSpace)) throw new ArgumentException(@"The vertex color space does not match the shading color space.", nameof(vertex30));

            componentCount = shadingColorSpace.ColorantCount;
            // With 3 colorants: 1 + 24 + 2 × 3 = 31 values. The four shared points and two colors
            // are not stored again.
            data = ReserveValues(25 + 2 * componentCount);
        }

        // An empty list means there is no earlier patch to borrow the edge from, so the record is
        // refused.
        if (data.Count == 0) throw new InvalidOperationException("A patch with a shared edge must be preceded by another patch.");

        // The record starts at point 13 because points 00 to 03 come from the previous patch's
        // edge, chosen by the flag.
        data.Add((int)edgeFlag);

        data.Add(point13.X);
        data.Add(point13.Y);

        data.Add(point23.X);
        data.Add(point23.Y);

        data.Add(vertex33.Point.X);
        data.Add(vertex33.Point.Y);

        data.Add(point32.X);
        data.Add(point32.Y);

        data.Add(point31.X);
        data.Add(point31.Y);

        data.Add(vertex30.Point.X);
        data.Add(vertex30.Point.Y);

        data.Add(point20.X);
        data.Add(point20.Y);

        data.Add(point10.X);
        data.Add(point10.Y);

        if (point11 != null)
        {
            var point = point11.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        if (point12 != null)
        {
            var point = point12.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        if (point22 != null)
        {
            var point = point22.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        if (point21 != null)
        {
            var point = point21.GetValueOrDefault();
            data.Add(point.X);
            data.Add(point.Y);
        }
        else
        {
            data.Add(Double.NaN);
            data.Add(Double.NaN);
        }

        // Only the colors of corners 33 and 30 are stored; they start at offset 25 of the record.
        if (isParametric)
        {
            data.Add(vertex33.ColorParameter);
            data.Add(vertex30.ColorParameter);
        }
        else
        {
            for (int i = 0; i < componentCount; i++)
                data.Add(vertex33.Color[i]);

            for (int i = 0; i < componentCount; i++)
                data.Add(vertex30.Color[i]);
        }
    }

    /// <summary>
    /// Copies a patch by dispatching on its flag. A shared-edge patch takes its shared edge from
    /// whatever patch was last added to this shading, not from its own source.
    /// </summary>
    internal void AddPatch(PdfMeshPatch patch)
    {
        if (patch.SharedEdge == PdfMeshSharedEdge.None)
            Add(patch.Vertex00, patch.Point01, patch.Point02, patch.Vertex03,
                patch.Point13, patch.Point23, patch.Vertex33, patch.Point32, patch.Point31, patch.Vertex30, patch.Point20, patch.Point10,
                patch.Point11, patch.Point12, patch.Point22, patch.Point21);
        else
            Add(patch.SharedEdge, patch.Point13, patch.Point23, patch.Vertex33,
                patch.Point32, patch.Point31, patch.Vertex30, patch.Point20, patch.Point10,
                patch.Point11, patch.Point12, patch.Point22, patch.Point21);
    }

    /// <summary>
    /// Packs the patches of this shading.
    /// </summary>
    /// <param name="resolveSerializationSettings">
    /// A value indicating whether the serialization setting should be resolved before packing.
    /// </param>
    public PdfTensorPatchMeshShading Pack(bool resolveSerializationSettings = true)
    {
        // Returns this instance so calls can be chained.
        SaveData(resolveSerializationSettings, true);
        return this;
    }

    /// <summary>
    /// Decodes the packed stream one patch at a time into the flat record layout used by the Add
    /// methods. Raw integers are mapped into the Decode ranges.
    /// </summary>
    private protected override ValueList<double> ReadValues(Stream stream)
    {
        var data = new ValueList<double>();
        PdfMeshShading.MeshByteCodec reader;
        RangeMapping[] mappings;
        int bitsPerFlag = BitsPerFlag;
        int bitsPerCoordinate = BitsPerCoordinate;
        int bitsPerComponent = BitsPerComponent;
        int componentCount = GetComponentCount();
        // Bits in a shared-edge patch: the flag, 12 points of two coordinates, and 2 colors.
        // Example: flag 8, coordinates 16, components 8, 3 colorants gives 8 + 384 + 48 = 440
        // bits, or 55 bytes.
        int commandBits = bitsPerFlag + (24 * bitsPerCoordinate) + (2 * componentCount * bitsPerComponent); // flag + 12 points + 2 colors
        int chunkBytes = PdfMeshShading.GetByteCount(commandBits);
        // A full patch adds 4 points and 2 colors. In the same example: 440 + 128 + 48 = 616 bits,
        // or 77 bytes, so extraBytes is 22.
        int lastBytes = PdfMeshShading.GetByteCount(commandBits + (8 * bitsPerCoordinate) + (2 * componentCount * bitsPerComponent)); // + 4 points + 2 colors
        bool isMidstream;
        int extraBytes = lastBytes - chunkBytes;
        // These record sizes match the Add methods: 25 + 2n for a shared-edge patch and 33 + 4n
        // for a full one.
        int nextPatchBlockSize = 25 + (2 * componentCount);
        PdfMeshSharedEdge edgeFlag;
        int firstPatchBlockSize = 8 + nextPatchBlockSize + (2 * componentCount);
        // The mappings turn raw values from 0 to the largest value for each bit width into the
        // Decode ranges.
        mappings = PdfMeshShading.CreateMappings(Decode, PdfMeshShading.GetMaxValue(bitsPerCoordinate), PdfMeshShading.GetMaxValue(bitsPerComponent));
        // The buffer is sized for the larger full-patch case, so one codec serves both kinds of
        // record.
        reader = PdfMeshShading.MeshByteCodec.Create(lastBytes, bitsPerCoordinate, bitsPerComponent, bitsPerFlag);

        // Each patch is read as a byte-aligned block. Reading stops when the stream cannot supply
        // a whole shared-edge block, and a trailing partial block is dropped.
        while (reader.FillBuffer(stream, chunkBytes) == chunkBytes)
        {
            edgeFlag = reader.ReadSharedEdge(bitsPerFlag);
            isMidstream = edgeFlag == PdfMeshSharedEdge.None;

            // Only after the flag says None is the rest of a full patch fetched, placed after the
            // bytes already buffered. A short read ends decoding without adding the patch.
            if (isMidstream && reader.FillBufferAt(stream, extraBytes, chunkBytes) != extraBytes)
                break;

            // Reserves the exact record size before the flag is added, so each record is laid out
            // contiguously.
            data.Reserve(isMidstream ? firstPatchBlockSize : nextPatchBlockSize);
            data.Add((int)edgeFlag);

            // Points 00 to 03 exist in the stream only for full patches. Shared-edge patches take
            // them from the previous record.
            if (isMidstream)
            {
                reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[0, 0]
                reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[0, 1]
                reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[0, 2]
                reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[0, 3]
            }

            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[1, 3]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[2, 3]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[3, 3]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[3, 2]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[3, 1]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[3, 0]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[2, 0]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[1, 0]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[1, 1]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[1, 2]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[2, 2]
            reader.ReadCoordinates(data, mappings, bitsPerCoordinate); // point[2, 1]

            // The same applies to colors 00 and 03. The decode order matches the storage order
            // written by the Add methods.
            if (isMidstream)
            {
                reader.ReadComponents(data, componentCount, mappings, bitsPerComponent); // color[0, 0]
                reader.ReadComponents(data, componentCount, mappings, bitsPerComponent); // color[0, 3]
            }

            reader.ReadComponents(data, componentCount, mappings, bitsPerComponent); // color[3, 3]
            reader.ReadComponents(data, componentCount, mappings, bitsPerComponent); // color[3, 0]
        }

        return data;
    }

    /// <summary>
    /// Encodes every patch as a byte-aligned block in the same order ReadValues decodes it, using
    /// reversed mappings that map Decode ranges back to raw integers.
    /// </summary>
    private protected override void WriteValues(Stream stream)
    {
        PdfMeshShading.MeshByteCodec writer;
        RangeMapping[] mappings;
        uint maxCoordinate, maxComponent;
        int bitsPerFlag = BitsPerFlag;
        int bitsPerCoordinate = BitsPerCoordinate;
        int bitsPerComponent = BitsPerComponent;
        int componentCount = GetComponentCount();
        int commandBits = bitsPerFlag + (24 * bitsPerCoordinate) + (2 * componentCount * bitsPerComponent); // flag + 12 points + 2 colors
        bool isMidstream;
        PdfMeshSharedEdge edgeFlag;
        int chunkBytes = PdfMeshShading.GetByteCount(commandBits);
        int lastBytes = PdfMeshShading.GetByteCount(commandBits + (8 * bitsPerCoordinate) + (2 * componentCount * bitsPerComponent)); // + 4 points + 2 colors
        maxCoordinate = PdfMeshShading.GetMaxValue(bitsPerCoordinate);
        maxComponent = PdfMeshShading.GetMaxValue(bitsPerComponent);
        mappings = PdfMeshShading.CreateReversedMappings(Decode, maxCoordinate, maxComponent);
        writer = PdfMeshShading.MeshByteCodec.Create(lastBytes, bitsPerCoordinate, bitsPerComponent, bitsPerFlag);

        // Enumerating throws when there are no patches, so an empty shading cannot be written.
        foreach (PdfMeshPatch patch in this)
        {
            edgeFlag = patch.SharedEdge;
            // The flag is written first; it decides whether points 00 to 03 and colors 00 and 03
            // are emitted.
            writer.WriteSharedEdge(edgeFlag, bitsPerFlag);
            isMidstream = edgeFlag == PdfMeshSharedEdge.None;

            if (isMidstream)
            {
                writer.WriteCoordinates(this, patch.Point00Index, mappings, maxCoordinate, bitsPerCoordinate);
                writer.WriteCoordinates(this, patch.Point01Index, mappings, maxCoordinate, bitsPerCoordinate);
                writer.WriteCoordinates(this, patch.Point02Index, mappings, maxCoordinate, bitsPerCoordinate);
                writer.WriteCoordinates(this, patch.Point03Index, mappings, maxCoordinate, bitsPerCoordinate);
            }

            writer.WriteCoordinates(this, patch.GetPoint13Offset(), mappings, maxCoordinate, bitsPerCoordinate);
            writer.WriteCoordinates(this, patch.GetPoint23Offset(), mappings, maxCoordinate, bitsPerCoordinate);
            writer.WriteCoordinates(this, patch.GetVertex33Offset(), mappings, maxCoordinate, bitsPerCoordinate);
            writer.WriteCoordinates(this, patch.GetPoint32Offset(), mappings, maxCoordinate, bitsPerCoordinate);
            writer.WriteCoordinates(this, patch.GetPoint31Offset(), mappings, maxCoordinate, bitsPerCoordinate);
            writer.WriteCoordinates(this, patch.GetVertex30Offset(), mappings, maxCoordinate, bitsPerCoordinate);
            writer.WriteCoordinates(this, patch.GetPoint20Offset(), mappings, maxCoordinate, bitsPerCoordinate);
            writer.WriteCoordinates(this, patch.GetPoint10Offset(), mappings, maxCoordinate, bitsPerCoordinate);

            // A missing inner point is computed by interpolation and written back into the stored
            // values before encoding, so writing changes the in-memory data. MoveNext compares the
            // value count on every step, so this in-place fill must leave the count unchanged.
            if (!HasValue(patch.GetPoint11Offset()))
                SetPointRaw(patch.GetPoint11Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint11()));

            writer.WriteCoordinates(this, patch.GetPoint11Offset(), mappings, maxCoordinate, bitsPerCoordinate);

            if (!HasValue(patch.GetPoint12Offset()))
                SetPointRaw(patch.GetPoint12Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint12()));

            writer.WriteCoordinates(this, patch.GetPoint12Offset(), mappings, maxCoordinate, bitsPerCoordinate);

            if (!HasValue(patch.GetPoint22Offset()))
                SetPointRaw(patch.GetPoint22Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint22()));

            writer.WriteCoordinates(this, patch.GetPoint22Offset(), mappings, maxCoordinate, bitsPerCoordinate);

            if (!HasValue(patch.GetPoint21Offset()))
                SetPointRaw(patch.GetPoint21Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint21()));

            writer.WriteCoordinates(this, patch.GetPoint21Offset(), mappings, maxCoordinate, bitsPerCoordinate);

            // Colors 00 and 03 belong only to full patches, as in ReadValues.
            if (isMidstream)
            {
                writer.WriteComponents(this, patch.Color00Index, componentCount, mappings, maxComponent, bitsPerComponent);
                writer.WriteComponents(this, patch.Color03Index, componentCount, mappings, maxComponent, bitsPerComponent);
            }

            writer.WriteComponents(this, patch.GetColor33Offset(), componentCount, mappings, maxComponent, bitsPerComponent);
            writer.WriteComponents(this, patch.GetColor30Offset(), componentCount, mappings, maxComponent, bitsPerComponent);

            // Flushes the full block for a full patch and the shorter block otherwise, matching
            // the sizes ReadValues expects.
            writer.FlushBuffer(stream, isMidstream ? lastBytes : chunkBytes);
        }
    }

    /// <summary>
    /// Both enumeration interfaces use the struct enumerator, so they share its checks for an empty
    /// list and for changes.
    /// </summary>
    IEnumerator<PdfMeshPatch> IEnumerable<PdfMeshPatch>.GetEnumerator() => GetEnumerator();
    private protected override IEnumerator EnumerateElements() => GetEnumerator();

    /// <summary>
    /// Yields each coordinate pair in stream order, once per stored point. Shared points of a
    /// shared-edge patch are not repeated. Like WriteValues, it fills missing inner points in
    /// place.
    /// </summary>
    private protected override IEnumerator<Slice2<double>> EnumerateCoordinates()
    {
        foreach (PdfMeshPatch patch in this)
        {
            if (patch.SharedEdge == PdfMeshSharedEdge.None)
            {
                yield return GetValueSegment(patch.Point00Index, 2);
                yield return GetValueSegment(patch.Point01Index, 2);
                yield return GetValueSegment(patch.Point02Index, 2);
                yield return GetValueSegment(patch.Point03Index, 2);
            }

            yield return GetValueSegment(patch.GetPoint13Offset(), 2);
            yield return GetValueSegment(patch.GetPoint23Offset(), 2);
            yield return GetValueSegment(patch.GetVertex33Offset(), 2);
            yield return GetValueSegment(patch.GetPoint32Offset(), 2);
            yield return GetValueSegment(patch.GetPoint31Offset(), 2);
            yield return GetValueSegment(patch.GetVertex30Offset(), 2);
            yield return GetValueSegment(patch.GetPoint20Offset(), 2);
            yield return GetValueSegment(patch.GetPoint10Offset(), 2);

            // The fill happens before the pair is yielded, so callers never see the NaN
            // placeholder.
            if (!HasValue(patch.GetPoint11Offset()))
                SetPointRaw(patch.GetPoint11Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint11()));

            yield return GetValueSegment(patch.GetPoint11Offset(), 2);

            if (!HasValue(patch.GetPoint12Offset()))
                SetPointRaw(patch.GetPoint12Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint12()));

            yield return GetValueSegment(patch.GetPoint12Offset(), 2);

            if (!HasValue(patch.GetPoint22Offset()))
                SetPointRaw(patch.GetPoint22Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint22()));

            yield return GetValueSegment(patch.GetPoint22Offset(), 2);

            if (!HasValue(patch.GetPoint21Offset()))
                SetPointRaw(patch.GetPoint21Offset(), PdfConversionExtensions.ToPdfPoint(patch.InterpolateInnerPoint21()));

            yield return GetValueSegment(patch.GetPoint21Offset(), 2);
        }
    }

    /// <summary>
    /// Yields each stored color in stream order: four for a full patch and two for a shared-edge
    /// patch. Each slice is componentCount values long.
    /// </summary>
    private protected override IEnumerator<Slice2<double>> EnumerateComponents()
    {
        int componentCount = GetComponentCount();

        foreach (PdfMeshPatch patch in this)
        {
            if (patch.SharedEdge == PdfMeshSharedEdge.None)
            {
                yield return GetValueSegment(patch.Color00Index, componentCount);
                yield return GetValueSegment(patch.Color03Index, componentCount);
            }

            yield return GetValueSegment(patch.GetColor33Offset(), componentCount);
            yield return GetValueSegment(patch.GetColor30Offset(), componentCount);
        }
    }

    /// <summary>
    /// Builds the patch data with PdfMeshPatch's default parameters, called with false.
    /// </summary>
    private protected override CurveIntersector CreatePatchCollection()
        => CreateMeshData<PdfMeshPatch>(this, PdfMeshPatch.CreateDefaultParameters(false));

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// An enumerator that iterates through the collection.
    /// </returns>
    public Enumerator GetEnumerator() => new(this);

    /// <summary>
    /// Walks the flat value list record by record. Each PdfMeshPatch it produces holds indices into
    /// the list, and a shared-edge patch points back into the previous record for its borrowed
    /// edge.
    /// </summary>
    public struct Enumerator : IEnumerator<PdfMeshPatch>
    {
        private readonly PdfTensorPatchMeshShading _data;
        private readonly int _count;
        private int _nextIndex;
        private PdfMeshPatch _current;

        internal Enumerator(PdfTensorPatchMeshShading data)
        {
            _data = data;
            // Values are loaded before the count is taken, so a shading read from a stream
            // enumerates its decoded records.
            _data.EnsureValuesLoaded();
            _count = _data.GetValueCount();
            // An empty mesh is an error here, so any enumeration of an empty shading throws at
            // creation.
            if (_count <= 0) throw new InvalidOperationException(@"A patch mesh shading must contain at least one patch.");
            _nextIndex = 0;
            _current = default;
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <returns>
        /// The element in the collection at the current position of the enumerator.
        /// </returns>
        public PdfMeshPatch Current => _current;

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the enumerator was successfully advanced to the next element; <c>false</c> if the enumerator has passed the end of the collection.
        /// </returns>
        public bool MoveNext()
        {
            // A change in value count since the enumerator was created counts as a modification,
            // including patches added during enumeration.
            if (_count != _data.GetValueCount()) throw new InvalidOperationException(@"Collection has been modified.");

            if (_nextIndex < _count)
            {
                int componentCount = _data.GetComponentCount();
                // The value at _nextIndex is always a record's flag, because each step advances by
                // exactly one record size.
                var edgeFlag = _data.GetSharedEdge(_nextIndex);

                switch (edgeFlag)
                {
                    case PdfMeshSharedEdge.None:
                        // For a full record at index i, points 00 to 03 sit at i+1, i+3, i+5, i+7,
                        // color 00 at i+33 and color 03 at i+33+n. With n = 3 and i = 0, the
                        // colors sit at 33 and 36.
                        _current = new PdfMeshPatch(_data, _nextIndex, (_nextIndex + 1), (_nextIndex + 3), (_nextIndex + 5), (_nextIndex + 7), (_nextIndex + 33), (_nextIndex + 33 + componentCount));
                        // Skips the whole full record. With 3 colorants the next flag is 45 values
                        // further on.
                        _nextIndex += 33 + (4 * componentCount);
                        return true;
                    case PdfMeshSharedEdge.Edge1:
                        // A shared edge at index 0 has no previous patch to borrow from.
                        if (_nextIndex == 0) throw new InvalidOperationException(@"The first patch cannot have a shared edge.");
                        // Edge1 reuses the previous patch's side 03-13-23-33 as the new side
                        // 00-01-02-03, with colors 03 and 33 as the new colors 00 and 03.
                        _current = new PdfMeshPatch(_data, _nextIndex, _current.Point03Index, _current.GetPoint13Offset(), _current.GetPoint23Offset(), _current.GetVertex33Offset(), _current.Color03Index, _current.GetColor33Offset());
                        _nextIndex += 25 + (2 * componentCount);
                        return true;
                    case PdfMeshSharedEdge.Edge2:
                        if (_nextIndex == 0) throw new InvalidOperationException(@"The first patch cannot have a shared edge.");
                        // Edge2 reuses the side 33-32-31-30 with colors 33 and 30.
                        _current = new PdfMeshPatch(_data, _nextIndex, _current.GetVertex33Offset(), _current.GetPoint32Offset(), _current.GetPoint31Offset(), _current.GetVertex30Offset(), _current.GetColor33Offset(), _current.GetColor30Offset());
                        _nextIndex += 25 + (2 * componentCount);
                        return true;
                    case PdfMeshSharedEdge.Edge3:
                        if (_nextIndex == 0) throw new InvalidOperationException(@"The first patch cannot have a shared edge.");
                        // Edge3 reuses the side 30-20-10-00 with colors 30 and 00.
                        _current = new PdfMeshPatch(_data, _nextIndex, _current.GetVertex30Offset(), _current.GetPoint20Offset(), _current.GetPoint10Offset(), _current.Point00Index, _current.GetColor30Offset(), _current.Color00Index);
                        _nextIndex += 25 + (2 * componentCount);
                        return true;
                    default:
                        // Any other flag value cannot be mapped to a record layout, so enumeration
                        // stops with an error.
                        throw new InvalidOperationException(ContentFormatter.FormatSingle2(edgeFlag));
                }
            }
            else
            {
                // After the end, Current is reset to default. A later shared-edge record could not
                // be read without the previous patch anyway.
                _current = default;
                return false;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <returns>
        /// The element in the collection at the current position of the enumerator.
        /// </returns>
        object IEnumerator.Current => Current;

        /// <summary>
        /// Sets the enumerator to its initial position (invalid).
        /// </summary>
        void IEnumerator.Reset()
        {
            // Resetting also checks for changes. It clears Current, since shared-edge records must
            // be rebuilt in order from the first patch.
            if (_count != _data.GetValueCount()) throw new InvalidOperationException(@"Collection has been modified.");

            _nextIndex = 0;
            _current = default;
        }
    }
}
