/*
 * Gives resources of each kind 1-based IDs in the order they are first seen, with a separate
 * counter per kind. Composite resources register their parts before themselves: a range registers
 * its Primary and Secondary, a gradient its stop colours, a brush its stops or pattern source, and
 * a stroke its paint. SerializeTables then writes each non-empty table with its heading, one ID
 * and value per line.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

internal sealed class ResourceIndexer : LookupResolverBase
{
	private readonly Dictionary<TextFont, int> fontIds = new Dictionary<TextFont, int>();

	private readonly Dictionary<PdfSourceGroup.Range2, int> rangeIds = new Dictionary<PdfSourceGroup.Range2, int>();

	private readonly Dictionary<Brush4, int> brushIds = new Dictionary<Brush4, int>();

	private readonly Dictionary<Stroke, int> strokeIds = new Dictionary<Stroke, int>();

	private readonly Dictionary<PdfSourceGroup.ArrayKey, int> gradientIds = new Dictionary<PdfSourceGroup.ArrayKey, int>();

	private readonly Dictionary<Slice2<byte>, int> sliceIds = new Dictionary<Slice2<byte>, int>();

	private readonly Dictionary<ImageBase, int> imageIds = new Dictionary<ImageBase, int>();

	private readonly Dictionary<object, TransformedImageSource> imageSources = new Dictionary<object, TransformedImageSource>();

	public override bool AssignId(TextFont a, out int b)
	{
		if (!fontIds.TryGetValue(a, out b))
		{
			// The new ID is the count before adding plus one, so the first font gets 1, the second
			// 2; repeating a font returns its existing ID.
			fontIds.TryAdd(a, b = fontIds.Count + 1);
		}
		return true;
	}

	public override bool AssignId(PdfSourceGroup.Range2 a, out int b)
	{
		if (!rangeIds.TryGetValue(a, out b))
		{
			// The parts get IDs before the range does, so they already appear in their own tables
			// when the range is written.
			AssignId(a.Primary, out _);
			AssignId(a.Secondary, out _);
			rangeIds.TryAdd(a, b = rangeIds.Count + 1);
		}
		return true;
	}

	public override bool AssignId(GradientStopData[] a, out int b)
	{
		// Arrays are wrapped in ArrayKey so that arrays with equal stops can share one ID.
		PdfSourceGroup.ArrayKey key = new PdfSourceGroup.ArrayKey(a);
		if (!gradientIds.TryGetValue(key, out b))
		{
			GradientStopData[] array = a;
			foreach (GradientStopData stop in array)
			{
				AssignId(stop.GetColor(), out var _);
			}
			gradientIds.TryAdd(key, b = gradientIds.Count + 1);
		}
		return true;
	}

	public override bool AssignId(ImageBase a, out int b)
	{
		if (!imageIds.TryGetValue(a, out b))
		{
			imageIds.TryAdd(a, b = imageIds.Count + 1);
		}
		return true;
	}

	public override bool AssignId(Brush4 a, out int b)
	{
		// Empty or solid brushes are never recorded: the result is false with ID -1.
		if (a.IsEmpty() || a.GetColorSpace().IsSolid())
		{
			b = -1;
			return false;
		}
		if (!brushIds.TryGetValue(a, out b))
		{
			switch (a.GetColorSpace())
			{
			case LinearGradientBrush linearGradientBrush:
				// Gradient stops and pattern sources are registered first, so the brush can refer
				// to their IDs.
				AssignId(linearGradientBrush.GetStops(), out var _);
				break;
			case PatternPaint patternPaint:
				AssignId(patternPaint.GetSource(), out var _);
				break;
			}
			brushIds.TryAdd(a, b = brushIds.Count + 1);
		}
		return true;
	}

	public override bool AssignId(Stroke a, out int b)
	{
		// Invisible strokes get -1 and false, like empty brushes; a visible stroke registers its
		// paint before itself.
		if (a.IsInvisible())
		{
			b = -1;
			return false;
		}
		if (!strokeIds.TryGetValue(a, out b))
		{
			AssignId(a.GetPaint(), out var _);
			strokeIds.TryAdd(a, b = strokeIds.Count + 1);
		}
		return true;
	}

	public override bool AssignId(Slice2<byte> a, out int b)
	{
		if (!sliceIds.TryGetValue(a, out b))
		{
			sliceIds.TryAdd(a, b = sliceIds.Count + 1);
		}
		return true;
	}

	public override bool TryGetSource(object a, out TransformedImageSource? b)
	{
		return imageSources.TryGetValue(a, out b);
	}

	public override bool AddEntry(object a, DoubleSize b, PageState c, [NotNullWhen(true)] out TransformedImageSource? d)
	{
		// Dictionary.Add throws on a repeated key, so callers are expected to check TryGetSource
		// first; the state set next is the new count, making the first source 1.
		imageSources.Add(a, d = new TransformedImageSource(b, global::System.Numerics.Matrix3x2.Identity, c, this));
		d.SetState(imageSources.Count);
		return true;
	}

	public override ObjectWriter SerializeTables(ObjectWriter a)
	{
		// Reference tracking is turned off while the tables are written and the caller's previous
		// setting is restored at the end.
		bool num = a.IsTrackingReferences();
		a.SetTrackingReferences(false);
		// Tables are written in a fixed order (gradients, images, brushes, strokes, slices, fonts,
		// ranges, image sources), and any empty table is skipped, heading included.
		if (Enumerable.Any(this.gradientIds))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175527));
			foreach (var (item3, num2) in this.gradientIds)
			{
				PdfSourceGroup.ArrayKey key = item3;
				int a2 = num2;
				a.Write(a2).Write(ResourceStrings.ResolveString(1898411100)).WriteValue(key.Stops, true)
					.WriteLine();
			}
		}
		if (Enumerable.Any(this.imageIds))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175571));
			foreach (var (item4, num3) in this.imageIds)
			{
				ImageBase image = item4;
				int a3 = num3;
				a.Write(a3).Write(ResourceStrings.ResolveString(1898411100)).WriteValue(image, true)
					.WriteLine();
			}
		}
		if (Enumerable.Any(this.brushIds))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175608));
			foreach (KeyValuePair<Brush4, int> item5 in this.brushIds)
			{
				Brush4 key = item5.Key;
				int value = item5.Value;
				a.Write(value).Write(ResourceStrings.ResolveString(1898411100)).WriteValue(key, false)
					.WriteLine();
			}
		}
		if (Enumerable.Any(this.strokeIds))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175597));
			foreach (var (item6, num4) in this.strokeIds)
			{
				Stroke stroke = item6;
				int a4 = num4;
				a.Write(a4).Write(ResourceStrings.ResolveString(1898411100)).WriteValue(stroke, false)
					.WriteLine();
			}
		}
		if (Enumerable.Any(this.sliceIds))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175584));
			foreach (var (item7, num5) in this.sliceIds)
			{
				Slice2<byte> slice = item7;
				int a5 = num5;
				a.Write(a5).Write(ResourceStrings.ResolveString(1898411100)).WriteValue(slice, false)
					.WriteLine();
			}
		}
		if (Enumerable.Any(this.fontIds))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175620));
			foreach (KeyValuePair<TextFont, int> item8 in this.fontIds)
			{
				TextFont key2 = item8.Key;
				int value2 = item8.Value;
				a.Write(value2).Write(ResourceStrings.ResolveString(1898411100)).WriteValue(key2, false)
					.WriteLine();
			}
		}
		if (Enumerable.Any(this.rangeIds))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175664));
			foreach (var (range, num6) in this.rangeIds)
			{
				int a6 = num6;
				a.Write(a6).Write(ResourceStrings.ResolveString(1898411100)).WriteValue(range, true)
					.WriteLine();
			}
		}
		if (Enumerable.Any(this.imageSources))
		{
			a.WriteLine(ResourceStrings.ResolveString(1898175705)).WriteLine(ResourceStrings.ResolveString(1898175684));
			foreach (KeyValuePair<object, TransformedImageSource> item9 in this.imageSources)
			{
				KeyValuePair<object, TransformedImageSource> keyValuePair = item9;
				TransformedImageSource a7 = keyValuePair.Value;
				// Each image source writes its state number and separator on one line, then its
				// result, then the same closing line that follows the section heading.
				a.Write(a7.GetState()).Write(ResourceStrings.ResolveString(1898411100)).WriteLine()
					.WriteTo(a7.GetResult())
					.WriteLine(ResourceStrings.ResolveString(1898175684));
			}
		}
		a.SetTrackingReferences(num);
		return a;
	}
}
