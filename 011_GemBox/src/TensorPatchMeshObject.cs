/*
 * Stores a tensor patch mesh shading as one flat list of doubles and converts it to and from a
 * packed bit stream. The AppendPatchData overloads add patches, each as a flag, coordinate pairs,
 * four optional inner points and per-corner colours or parameters. An edge patch stores only its
 * new half and takes the rest from the patch before it. PatchEnumerator walks the list by flag and
 * builds Patch views that hold indexes into it; BuildShape, WriteSamples and the control-point and
 * domain enumerators all go through it. ReadSamples and WriteSamples must keep the same field
 * order so that a written stream reads back into the same layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// The samples of one full patch are laid out as: flag at 0, corner1 at 1, control1A at 3,
/// control1B at 5, corner2 at 7, control2A at 9, control2B at 11, corner3 at 13, control3A at 15,
/// control3B at 17, corner4 at 19, control4A at 21, control4B at 23, the inner points at 25, 27, 29
/// and 31, then four colours from 33. An edge patch leaves out everything from corner1 to corner2
/// and the first two colours.
/// </summary>
internal sealed class TensorPatchMeshObject : SampledFunction3, IEnumerable<Patch>
{
	
	static TensorPatchMeshObject()
	{
		// Registers a factory that builds this type from a parsed dictionary through the private
		// constructor, which passes the dictionary straight to the base.
		ObjectSource.Register(PdfObjectFactory.ForDictionary(new Func<PdfDictionary, TensorPatchMeshObject>(dictionary => new TensorPatchMeshObject(dictionary))));
	}

	
	private TensorPatchMeshObject(PdfDictionary dictionary)
		: base(dictionary)
	{
	}
	
	public TensorPatchMeshObject(IList<Colorant> colorants = null, ColorSpace colorSpace = null)
		: base(ShadingType.TensorPatchMesh, colorants, colorSpace, false)
	{
	}
	
	/// <summary>
	/// The flag width is stored through SetOrder and read back by GetSampleCount2. ReadSamples and
	/// WriteSamples take every field width from these stored values. Encode is set last because
	/// BuildEncodeArray reads SubFunctions and the colour space.
	/// </summary>
	public TensorPatchMeshObject(int bitsPerCoordinate, int bitsPerComponent, int bitsPerFlag, BlendMode3 encodeStart, BlendMode3 encodeEnd, IList<Colorant> colorants = null, ColorSpace colorSpace = null)
		: base(ShadingType.TensorPatchMesh, colorants, colorSpace, true)
	{
		SetBitsPerSample(bitsPerCoordinate);
		SetSize(bitsPerComponent);
		SetBitsPerFlag(bitsPerFlag);
		SetEncode(SampledFunction3.BuildEncodeArray(encodeStart, encodeEnd, SubFunctions, GetColorSpace()));
	}

	[SpecialName]
	public override ShadingType GetMeshKind()
	{
		return ShadingType.TensorPatchMesh;
	}

	
	/// <summary>
	/// Returns the flag bit width kept in the Order slot, not a count of samples.
	/// </summary>
	public int GetSampleCount2()
	{
		return GetOrder();
	}

	
	private void SetBitsPerFlag(int value)
	{
		SetOrder(value);
	}

	
	/// <summary>
	/// Unites the bounds of every patch. Creating the enumerator throws on a mesh with no samples,
	/// so this throws on an empty mesh too.
	/// </summary>
	internal BoundsRect BuildShape()
	{
		return BoundsRect.Union(this.Select(patch => patch.GetBounds()));
	}
	
	/// <summary>
	/// Appends one full patch. HasRange selects parametric mode, where every corner must carry a
	/// parameter; otherwise no corner may carry one. Space is reserved for 37 values (1 flag, 24
	/// coordinates, 8 inner values and 4 parameters) or for 33 + 4 × components, which is 45 with
	/// three components.
	/// </summary>
	public void AppendPatchData(Point3 corner1, Point4 control1A, Point4 control1B, Point3 corner2, Point4 control2A, Point4 control2B, Point3 corner3, Point4 control3A, Point4 control3B, Point3 corner4, Point4 control4A, Point4 control4B, Point4? inner1, Point4? inner2, Point4? inner3, Point4? inner4)
	{
		bool parametric = HasRange();
		ByteBuffer4<double> samples;
		ColorSpace colorSpace;
		int componentCount, index1, index2, index3;
		Point4 point;
		ColorSpecification2 color;
		if (parametric)
		{
			if (!corner1.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061097492), StringTable.GetString(-1061094644));
			}
			
			if (!corner2.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061097492), StringTable.GetString(-1061094649));
			}
			
			if (!corner3.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061097492), StringTable.GetString(-1061094630));
			}
			
			if (!corner4.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061097492), StringTable.GetString(-1061094547));
			}
			
			componentCount = 0;
			samples = ExtendSamples(37);
		}
		else
		{
			if (corner1.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061101438), StringTable.GetString(-1061094560));
			}
			
			if (corner2.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061101438), StringTable.GetString(-1061094533));
			}
			
			if (corner3.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061101438), StringTable.GetString(-1061094578));
			}
			
			if (corner4.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061101438), StringTable.GetString(-1061094591));
			}
			
			colorSpace = GetColorSpace();
			color = corner1.GetColor();
			// The colour space is compared by reference, so an equal but separate ColorSpace
			// instance is rejected.
			if ((object)color.GetColorSpace() != (object)colorSpace)
			{
				throw new ArgumentException(StringTable.GetString(-1061101131), StringTable.GetString(-1061094572));
			}
			
			color = corner2.GetColor();
			if ((object)color.GetColorSpace() != (object)colorSpace)
			{
				throw new ArgumentException(StringTable.GetString(-1061101131), StringTable.GetString(-1061094225));
			}
			
			color = corner3.GetColor();
			if ((object)color.GetColorSpace() != (object)colorSpace)
			{
				throw new ArgumentException(StringTable.GetString(-1061101131), StringTable.GetString(-1061094238));
			}
			
			color = corner4.GetColor();
			if ((object)color.GetColorSpace() != (object)colorSpace)
			{
				throw new ArgumentException(StringTable.GetString(-1061101131), StringTable.GetString(-1061094219));
			}
			
			componentCount = colorSpace.GetComponentCount();
			samples = ExtendSamples(33 + 4 * componentCount);
		}
		
		// Flag 0.0 marks a full patch. The corners and controls follow in the order that the
		// offsets in the enumerator expect.
		samples.Add(0.0);
		point = corner1.GetPosition();
		samples.Add(point.GetX());
		point = corner1.GetPosition();
		samples.Add(point.GetY());
		samples.Add(control1A.GetX());
		samples.Add(control1A.GetY());
		samples.Add(control1B.GetX());
		samples.Add(control1B.GetY());
		point = corner2.GetPosition();
		samples.Add(point.GetX());
		point = corner2.GetPosition();
		samples.Add(point.GetY());
		samples.Add(control2A.GetX());
		samples.Add(control2A.GetY());
		samples.Add(control2B.GetX());
		samples.Add(control2B.GetY());
		point = corner3.GetPosition();
		samples.Add(point.GetX());
		point = corner3.GetPosition();
		samples.Add(point.GetY());
		samples.Add(control3A.GetX());
		samples.Add(control3A.GetY());
		samples.Add(control3B.GetX());
		samples.Add(control3B.GetY());
		point = corner4.GetPosition();
		samples.Add(point.GetX());
		point = corner4.GetPosition();
		samples.Add(point.GetY());
		samples.Add(control4A.GetX());
		samples.Add(control4A.GetY());
		samples.Add(control4B.GetX());
		samples.Add(control4B.GetY());
		// A missing inner point is stored as a NaN pair so the record keeps its fixed size.
		// WriteSamples and EnumerateControlPoints compute and store a value for it where HasSample
		// reports none.
		if (inner1.HasValue)
		{
			point = inner1.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}
		
		if (inner2.HasValue)
		{
			point = inner2.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}
		
		if (inner3.HasValue)
		{
			point = inner3.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}
		
		if (inner4.HasValue)
		{
			point = inner4.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}

		// Parameters are stored one per corner. Colours are stored corner by corner, with all
		// components of corner1 before those of corner2.
		if (parametric)
		{
			samples.Add(corner1.GetParameter());
			samples.Add(corner2.GetParameter());
			samples.Add(corner3.GetParameter());
			samples.Add(corner4.GetParameter());
		}
		else
		{
			for (index1 = 0; index1 < componentCount; ++index1)
			{
				color = corner1.GetColor();
				samples.Add(color[index1]);
			}
			
			for (index2 = 0; index2 < componentCount; ++index2)
			{
				color = corner2.GetColor();
				samples.Add(color[index2]);
			}
			
			for (index3 = 0; index3 < componentCount; ++index3)
			{
				color = corner3.GetColor();
				samples.Add(color[index3]);
			}
			
			for (int index4 = 0; index4 < componentCount; ++index4)
			{
				color = corner4.GetColor();
				samples.Add(color[index4]);
			}
		}
	}
	
	/// <summary>
	/// Appends a patch that shares an edge with the previous patch, so only control2A onward is
	/// stored. The enumerator takes corner1, control1A, control1B, corner2 and two colours from the
	/// prior patch, depending on which edge is given.
	/// </summary>
	public void AppendPatchData(EdgeFlag edge, Point4 control2A, Point4 control2B, Point3 corner3, Point4 control3A, Point4 control3B, Point3 corner4, Point4 control4A, Point4 control4B, Point4? inner1, Point4? inner2, Point4? inner3, Point4? inner4)
	{
		// Subtracting 1 as unsigned maps 1..3 to 0..2 and wraps 0 and negative values to large
		// numbers, so only numeric flags 1 to 3 pass. For example, 0 becomes 4294967295 and is
		// rejected.
		if ((uint) edge - 1u > 2u)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1061094264), edge, RangeFormatter.FormatRange(EdgeFlag.Edge1, EdgeFlag.Edge3));
		}
		
		bool parametric = HasRange();
		int componentCount, index1, index2;
		ByteBuffer4<double> samples;
		if (parametric)
		{
			if (!corner3.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061097492), StringTable.GetString(-1061094269));
			}
			
			if (!corner4.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061097492), StringTable.GetString(-1061094250));
			}
			
			componentCount = 0;
			// 27 is 1 flag, 16 coordinates, 8 inner values and 2 parameters. The colour size below
			// is 25 + 2 × components.
			samples = ExtendSamples(27);
		}
		else
		{
			if (corner3.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061101438), StringTable.GetString(-1061094167));
			}
			
			if (corner4.IsParametric())
			{
				throw new ArgumentException(StringTable.GetString(-1061101438), StringTable.GetString(-1061094148));
			}
			
			ColorSpace colorSpace = GetColorSpace();
			if ((object)corner3.GetColor().GetColorSpace() != (object)colorSpace)
			{
				throw new ArgumentException(StringTable.GetString(-1061101131), StringTable.GetString(-1061094153));
			}
			
			if ((object)corner4.GetColor().GetColorSpace() != (object)colorSpace)
			{
				throw new ArgumentException(StringTable.GetString(-1061101131), StringTable.GetString(-1061094198));
			}
			
			componentCount = colorSpace.GetComponentCount();
			samples = ExtendSamples(25 + 2 * componentCount);
		}
		
		// An empty buffer means there is no earlier patch to supply the shared edge. The
		// enumerator throws for the same case when it finds an edge flag at position 0.
		if (samples.Count == 0)
		{
			throw new InvalidOperationException(StringTable.GetString(-1061101193));
		}

		// The edge value itself is stored as the flag, and MoveNext later switches on it to pick
		// which indexes to borrow.
		samples.Add((int) edge);
		samples.Add(control2A.GetX());
		samples.Add(control2A.GetY());
		samples.Add(control2B.GetX());
		samples.Add(control2B.GetY());
		samples.Add(corner3.GetPosition().GetX());
		samples.Add(corner3.GetPosition().GetY());
		samples.Add(control3A.GetX());
		samples.Add(control3A.GetY());
		samples.Add(control3B.GetX());
		samples.Add(control3B.GetY());
		samples.Add(corner4.GetPosition().GetX());
		samples.Add(corner4.GetPosition().GetY());
		samples.Add(control4A.GetX());
		samples.Add(control4A.GetY());
		samples.Add(control4B.GetX());
		samples.Add(control4B.GetY());
		Point4 point;
		if (inner1.HasValue)
		{
			point = inner1.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}
		
		if (inner2.HasValue)
		{
			point = inner2.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}
		
		if (inner3.HasValue)
		{
			point = inner3.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}
		
		if (inner4.HasValue)
		{
			point = inner4.Value;
			samples.Add(point.GetX());
			samples.Add(point.GetY());
		}
		else
		{
			samples.Add(double.NaN);
			samples.Add(double.NaN);
		}

		if (parametric)
		{
			samples.Add(corner3.GetParameter());
			samples.Add(corner4.GetParameter());
		}
		else
		{
			for (index1 = 0; index1 < componentCount; ++index1)
			{
				samples.Add(corner3.GetColor()[index1]);
			}
			
			for (index2 = 0; index2 < componentCount; ++index2)
			{
				samples.Add(corner4.GetColor()[index2]);
			}
		}
	}

	
	/// <summary>
	/// Dispatches on the flag of the patch, so a full patch keeps all sixteen points and an edge
	/// patch keeps only its own half.
	/// </summary>
	internal void AppendPatchData(Patch patch)
	{
		if (patch.GetEdgeFlag() == EdgeFlag.None)
		{
			AppendPatchData(patch.GetCorner1(), patch.GetControl1A(), patch.GetControl1B(), patch.GetCorner2(), patch.GetControl2A(), patch.GetControl2B(), patch.GetCorner3(), patch.GetControl3A(), patch.GetControl3B(), patch.GetCorner4(), patch.GetControl4A(), patch.GetControl4B(), patch.GetInner1(), patch.GetInner2(), patch.GetInner3(), patch.GetInner4());
		}
		else
		{
			AppendPatchData(patch.GetEdgeFlag(), patch.GetControl2A(), patch.GetControl2B(), patch.GetCorner3(), patch.GetControl3A(), patch.GetControl3B(), patch.GetCorner4(), patch.GetControl4A(), patch.GetControl4B(), patch.GetInner1(), patch.GetInner2(), patch.GetInner3(), patch.GetInner4());
		}
	}
	
	/// <summary>
	/// Passes the value to Save and returns this so that calls can be chained.
	/// </summary>
	public TensorPatchMeshObject SetClosed(bool closed)
	{
		Save(closed, true);
		return this;
	}

	/// <summary>
	/// Decodes the packed stream into the same flat layout that AppendPatchData builds. Each record
	/// is read in two steps: first the edge-record size, since the flag at its head decides whether
	/// more follows, then, for a full patch, the remaining bytes placed after them in the buffer.
	/// With 8 flag bits, 16 coordinate bits, 8 component bits and 3 outputs, edgeBits = 8 + 384 +
	/// 48 = 440, which is 55 bytes.
	/// </summary>
	private protected override ByteBuffer4<double> ReadSamples(Stream stream)
	{
		ByteBuffer4<double> samples = new ByteBuffer4<double>();
		int flagBits = this.GetSampleCount2(), coordinateBits = GetBitsPerSample(), componentBits = GetSize(), outputCount = GetOutputCount();
		int edgeBits = flagBits + 24 * coordinateBits + 2 * outputCount * componentBits, edgeBytes = SampledFunction3.ByteCount(edgeBits);
		// A full record adds 8 coordinates and 2 more colours. In the example above that is 128 +
		// 48 bits, giving 77 bytes and 22 extra.
		int fullBytes = SampledFunction3.ByteCount(edgeBits + 8 * coordinateBits + 2 * outputCount * componentBits);
		bool full;
		// These are the sample counts per record, 25 + 2 × outputs and 33 + 4 × outputs, which
		// match the strides in MoveNext. With 3 outputs they are 31 and 45.
		int extraBytes = fullBytes - edgeBytes, edgeCount = 25 + 2 * outputCount, fullCount = 8 + edgeCount + 2 * outputCount;
		EdgeFlag flag;
		LinearMapping[] mappings = SampledFunction3.CreateSampleNodesStart(GetEncode(), SampledFunction3.MaxSampleValue(coordinateBits), SampledFunction3.MaxSampleValue(componentBits));
		SampledFunction3.SampleBuffer buffer = SampledFunction3.SampleBuffer.Create(fullBytes, coordinateBits, componentBits, flagBits);
		// The loop ends at the first short read, so a trailing partial record is dropped rather
		// than reported.
		while (buffer.ReadBlock(stream, edgeBytes) == edgeBytes)
		{
			flag = buffer.ReadSampleCode(flagBits);
			full = flag == EdgeFlag.None;
			if (full && buffer.ReadBlockAt(stream, extraBytes, edgeBytes) != extraBytes)
			{
				break;
			}
			samples.Reserve(full ? fullCount : edgeCount);
			samples.Add((int) flag);
			// Full records carry corner1, control1A, control1B and corner2 first. The twelve pairs
			// after them cover control2A through control4B and the four inner points.
			if (full)
			{
				buffer.ReadEncodedPair(samples, mappings, coordinateBits);
				buffer.ReadEncodedPair(samples, mappings, coordinateBits);
				buffer.ReadEncodedPair(samples, mappings, coordinateBits);
				buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			}

			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			buffer.ReadEncodedPair(samples, mappings, coordinateBits);
			// Colours for corners 1 and 2 come only in full records, ahead of those for corners 3
			// and 4.
			if (full)
			{
				buffer.ReadExtraSamples(samples, outputCount, mappings, componentBits);
				buffer.ReadExtraSamples(samples, outputCount, mappings, componentBits);
			}

			buffer.ReadExtraSamples(samples, outputCount, mappings, componentBits);
			buffer.ReadExtraSamples(samples, outputCount, mappings, componentBits);
		}
		
		return samples;
	}
	
	/// <summary>
	/// Encodes each patch with the same field order and widths that ReadSamples decodes. It emits
	/// edgeBytes for an edge patch and fullBytes for a full one.
	/// </summary>
	private protected override void WriteSamples(Stream stream)
	{
		int flagBits = this.GetSampleCount2(), coordinateBits = GetBitsPerSample(), componentBits = GetSize(), outputCount = GetOutputCount();
		int edgeBits = flagBits + 24 * coordinateBits + 2 * outputCount * componentBits, edgeBytes = SampledFunction3.ByteCount(edgeBits), fullBytes = SampledFunction3.ByteCount(edgeBits + 8 * coordinateBits + 2 * outputCount * componentBits);
		uint coordinateMax = SampledFunction3.MaxSampleValue(coordinateBits), componentMax = SampledFunction3.MaxSampleValue(componentBits);
		bool full;
		EdgeFlag flag;
		LinearMapping[] mappings = SampledFunction3.CreateSampleNodesEnd(GetEncode(), coordinateMax, componentMax);
		SampledFunction3.SampleBuffer buffer = SampledFunction3.SampleBuffer.Create(fullBytes, coordinateBits, componentBits, flagBits);
		using (PatchEnumerator enumerator = this.GetPatchEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Patch patch = enumerator.Current;
				flag = patch.GetEdgeFlag();
				buffer.WriteSampleCode(flag, flagBits);
				full = flag == EdgeFlag.None;
				if (full)
				{
					buffer.WritePair(this, patch.CornerIndex1, mappings, coordinateMax, coordinateBits);
					buffer.WritePair(this, patch.ControlIndex1A, mappings, coordinateMax, coordinateBits);
					buffer.WritePair(this, patch.ControlIndex1B, mappings, coordinateMax, coordinateBits);
					buffer.WritePair(this, patch.CornerIndex2, mappings, coordinateMax, coordinateBits);
				}

				buffer.WritePair(this, patch.GetControlIndex2A(), mappings, coordinateMax, coordinateBits);
				buffer.WritePair(this, patch.GetControlIndex2B(), mappings, coordinateMax, coordinateBits);
				buffer.WritePair(this, patch.GetCornerIndex3(), mappings, coordinateMax, coordinateBits);
				buffer.WritePair(this, patch.GetControlIndex3A(), mappings, coordinateMax, coordinateBits);
				buffer.WritePair(this, patch.GetControlIndex3B(), mappings, coordinateMax, coordinateBits);
				buffer.WritePair(this, patch.GetCornerIndex4(), mappings, coordinateMax, coordinateBits);
				buffer.WritePair(this, patch.GetControlIndex4A(), mappings, coordinateMax, coordinateBits);
				buffer.WritePair(this, patch.GetControlIndex4B(), mappings, coordinateMax, coordinateBits);
				// Where HasSample reports no inner point, the result of ComputeInner1 is stored
				// before encoding, so writing also updates the in-memory samples. The next three
				// inner points follow the same rule.
				if (!HasSample(patch.GetInnerIndex1()))
				{
					SetSamplePairRaw(patch.GetInnerIndex1(), TypeConversionExtensions.ToPoint(patch.ComputeInner1()));
				}

				buffer.WritePair(this, patch.GetInnerIndex1(), mappings, coordinateMax, coordinateBits);
				if (!HasSample(patch.GetInnerIndex2()))
				{
					SetSamplePairRaw(patch.GetInnerIndex2(), TypeConversionExtensions.ToPoint(patch.ComputeInner2()));
				}

				buffer.WritePair(this, patch.GetInnerIndex2(), mappings, coordinateMax, coordinateBits);
				if (!HasSample(patch.GetInnerIndex3()))
				{
					SetSamplePairRaw(patch.GetInnerIndex3(), TypeConversionExtensions.ToPoint(patch.ComputeInner3()));
				}

				buffer.WritePair(this, patch.GetInnerIndex3(), mappings, coordinateMax, coordinateBits);
				if (!HasSample(patch.GetInnerIndex4()))
				{
					SetSamplePairRaw(patch.GetInnerIndex4(), TypeConversionExtensions.ToPoint(patch.ComputeInner4()));
				}

				buffer.WritePair(this, patch.GetInnerIndex4(), mappings, coordinateMax, coordinateBits);
				if (full)
				{
					buffer.WriteExtraSamples(this, patch.ColorIndex1, outputCount, mappings, componentMax, componentBits);
					buffer.WriteExtraSamples(this, patch.ColorIndex2, outputCount, mappings, componentMax, componentBits);
				}

				buffer.WriteExtraSamples(this, patch.GetColorIndex3(), outputCount, mappings, componentMax, componentBits);
				buffer.WriteExtraSamples(this, patch.GetColorIndex4(), outputCount, mappings, componentMax, componentBits);
				// Only the bytes for this record's size are written out. The same buffer serves
				// every patch in the loop.
				buffer.WriteBlock(stream, full ? fullBytes : edgeBytes);
			}
		}
	}
	
	
	/// <summary>
	/// Returns the struct enumerator directly. The interface paths below box it.
	/// </summary>
	public PatchEnumerator GetPatchEnumerator()
	{
		return new PatchEnumerator(this);
	}

	private protected override IEnumerator GetEnumeratorCore()
	{
		return this.GetPatchEnumerator();
	}
	
	/// <summary>
	/// Yields each stored point as a two-value span in stream order. Missing inner points are
	/// computed and stored first, as in WriteSamples.
	/// </summary>
	private protected override IEnumerator<CharBuffer<double>> EnumerateControlPoints()
	{
		using (PatchEnumerator enumerator = this.GetPatchEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Patch patch = enumerator.Current;
				if (patch.GetEdgeFlag() == EdgeFlag.None)
				{
					yield return GetSampleSpan(patch.CornerIndex1, 2);
					yield return GetSampleSpan(patch.ControlIndex1A, 2);
					yield return GetSampleSpan(patch.ControlIndex1B, 2);
					yield return GetSampleSpan(patch.CornerIndex2, 2);
				}

				yield return GetSampleSpan(patch.GetControlIndex2A(), 2);
				yield return GetSampleSpan(patch.GetControlIndex2B(), 2);
				yield return GetSampleSpan(patch.GetCornerIndex3(), 2);
				yield return GetSampleSpan(patch.GetControlIndex3A(), 2);
				yield return GetSampleSpan(patch.GetControlIndex3B(), 2);
				yield return GetSampleSpan(patch.GetCornerIndex4(), 2);
				yield return GetSampleSpan(patch.GetControlIndex4A(), 2);
				yield return GetSampleSpan(patch.GetControlIndex4B(), 2);
				if (!HasSample(patch.GetInnerIndex1()))
				{
					SetSamplePairRaw(patch.GetInnerIndex1(), TypeConversionExtensions.ToPoint(patch.ComputeInner1()));
				}

				yield return GetSampleSpan(patch.GetInnerIndex1(), 2);
				if (!HasSample(patch.GetInnerIndex2()))
				{
					SetSamplePairRaw(patch.GetInnerIndex2(), TypeConversionExtensions.ToPoint(patch.ComputeInner2()));
				}

				yield return GetSampleSpan(patch.GetInnerIndex2(), 2);
				if (!HasSample(patch.GetInnerIndex3()))
				{
					SetSamplePairRaw(patch.GetInnerIndex3(), TypeConversionExtensions.ToPoint(patch.ComputeInner3()));
				}

				yield return GetSampleSpan(patch.GetInnerIndex3(), 2);
				if (!HasSample(patch.GetInnerIndex4()))
				{
					SetSamplePairRaw(patch.GetInnerIndex4(), TypeConversionExtensions.ToPoint(patch.ComputeInner4()));
				}

				yield return GetSampleSpan(patch.GetInnerIndex4(), 2);
			}
		}
	}
	
	/// <summary>
	/// Yields one colour span per stored corner: four for a full patch, and only corners 3 and 4
	/// for an edge patch, whose other colours belong to the previous record.
	/// </summary>
	private protected override IEnumerator<CharBuffer<double>> EnumerateDomains()
	{
		int outputCount = GetOutputCount();
		using (PatchEnumerator enumerator = this.GetPatchEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Patch patch = enumerator.Current;
				if (patch.GetEdgeFlag() == EdgeFlag.None)
				{
					yield return GetSampleSpan(patch.ColorIndex1, outputCount);
					yield return GetSampleSpan(patch.ColorIndex2, outputCount);
				}

				yield return GetSampleSpan(patch.GetColorIndex3(), outputCount);
				yield return GetSampleSpan(patch.GetColorIndex4(), outputCount);
			}
		}
	}
	
	private protected override Brush5 BuildAppearance()
	{
		return ToMeshStream<Patch>(this, Patch.CreateConverter(false));
	}

	IEnumerator<Patch> IEnumerable<Patch>.GetEnumerator()
	{
		return this.GetPatchEnumerator();
	}
	
	/// <summary>
	/// Walks the flat samples by reading the flag of each record and advancing by its stride. An
	/// edge patch copies its shared indexes from the previous Current, so records only make sense
	/// when visited in order.
	/// </summary>
	public struct PatchEnumerator : IEnumerator<Patch>, IEnumerator, IDisposable
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TensorPatchMeshObject owner;
	
		/// <summary>
		/// Sample count seen at construction. MoveNext and Reset throw if it changes, which catches
		/// appends made during enumeration.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly int sampleCount;
	
		/// <summary>
		/// Index of the flag of the next record to read.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int position;
	
		/// <summary>
		/// Last patch returned. Edge records read their shared indexes from it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Patch current;
		
		internal PatchEnumerator(TensorPatchMeshObject owner)
		{
			this.owner = owner;
			// Samples are loaded before the count is taken. An empty mesh throws here rather than
			// yielding nothing.
			this.owner.EnsureLoaded();
			sampleCount = this.owner.GetSampleCount();
			if (sampleCount <= 0)
			{
				throw new InvalidOperationException(StringTable.GetString(-1061097735));
			}

			position = 0;
			current = default(Patch);
		}
		
		public Patch Current
		{
			get
			{
				return current;
			}
		}
	
		public bool MoveNext()
		{
			if (sampleCount != owner.GetSampleCount())
			{
				throw new InvalidOperationException(StringTable.GetString(-1061097766));
			}
			
			if (position < sampleCount)
			{
				int outputCount = owner.GetOutputCount();
				EdgeFlag flag = owner.GetEnumSample(position);
				switch (flag)
				{
					case EdgeFlag.None:
					{
						// The arguments are the flag, corner1, control1A, control1B, corner2,
						// colour1 and colour2 indexes. With three outputs, a patch at 0 gives 1,
						// 3, 5, 7, 33 and 36, and the next record starts at 45.
						current = new Patch(owner, position, position + 1, position + 3, position + 5, position + 7, position + 33, position + 33 + outputCount);
						position += 33 + 4 * outputCount;
						return true;
					}
					// Edge1 shares the corner2–corner3 edge of the previous patch: the new corner1
					// and corner2 are the old corner2 and corner3, along with their controls and
					// colours.
					case EdgeFlag.Edge1:
					{
						if (position == 0)
						{
							throw new InvalidOperationException(StringTable.GetString(-1061097875));
						}
						
						current = new Patch(owner, position, current.CornerIndex2, current.GetControlIndex2A(), current.GetControlIndex2B(), current.GetCornerIndex3(), current.ColorIndex2, current.GetColorIndex3());
						// An edge record with three outputs spans 31 samples, so a record at 45 is
						// followed by one at 76.
						position += 25 + 2 * outputCount;
						return true;
					}
					// Edge2 shares the corner3–corner4 edge of the previous patch, with the
					// controls and colours of those corners.
					case EdgeFlag.Edge2:
					{
						if (position == 0)
						{
							throw new InvalidOperationException(StringTable.GetString(-1061097875));
						}
						
						current = new Patch(owner, position, current.GetCornerIndex3(), current.GetControlIndex3A(), current.GetControlIndex3B(), current.GetCornerIndex4(), current.GetColorIndex3(), current.GetColorIndex4());
						position += 25 + 2 * outputCount;
						return true;
					}
					// Edge3 shares the corner4–corner1 edge, so the new corner2 is the first
					// corner of the previous patch.
					case EdgeFlag.Edge3:
					{
						if (position == 0)
						{
							throw new InvalidOperationException(StringTable.GetString(-1061097875));
						}
						
						current = new Patch(owner, position, current.GetCornerIndex4(), current.GetControlIndex4A(), current.GetControlIndex4B(), current.CornerIndex1, current.GetColorIndex4(), current.ColorIndex1);
						position += 25 + 2 * outputCount;
						return true;
					}
					// Any other flag value read from the samples stops enumeration with an
					// exception naming that value.
					default:
					{
						throw new InvalidOperationException(MessageFormatter.FormatValue(flag));
					}
				}
			}
			
			// Past the end, Current goes back to default, and later calls keep returning false.
			current = default(Patch);
			return false;
		}
		
		public void Dispose()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}
	
		/// <summary>
		/// Reset also fails once the sample count has changed; otherwise it restarts from the first
		/// record.
		/// </summary>
		void IEnumerator.Reset()
		{
			if (sampleCount != owner.GetSampleCount())
			{
				throw new InvalidOperationException(StringTable.GetString(-1061097766));
			}
			
			position = 0;
			current = default(Patch);
		}
	}
}
