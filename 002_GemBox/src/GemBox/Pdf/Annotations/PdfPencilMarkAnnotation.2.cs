/*
 * Models an ink annotation whose shape is a collection of subpaths, built by chained calls such as
 * BeginSubpath, LineTo, BezierTo and ArcTo. The collection is created on first access from the
 * dictionary's path entry if that entry is present, and otherwise from its ink list. Edits reach
 * the annotation through the fch change callback, which bumps a version counter and updates the
 * appearance. apyc later writes the ink list, and when needed the path entry, back to the
 * dictionary once the versions differ.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Annotations;

public sealed class PdfPencilMarkAnnotation : PdfMarkupAnnotation, fch
{
	/// <summary>
	/// Process-wide flag, true at start, that makes apyc write the path entry even when the other
	/// conditions do not call for it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static bool writePathByDefault;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp inkListEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly ewp pathEntry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfPencilMarkAppearance appearance;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfSubpathCollection subpaths;

	/// <summary>
	/// changeVersion grows on each change notice, and syncedVersion copies it after a write, so
	/// equal values mean the dictionary matches the subpaths.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int changeVersion;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int syncedVersion;

	static PdfPencilMarkAnnotation()
	{
		writePathByDefault = true;
		inkListEntry = new ewp(cep.vog(977162553), fwx.Array, 413, PdfVersion.PDF_1_0, bvd.Required, null);
		pathEntry = new ewp(cep.vog(977162575), fwx.Array, 0, PdfVersion.PDF_2_0, bvd.Optional, null);
		// Passes PdfBasicCollection.asqs a factory lambda that wraps a dictionary in this type.
		PdfBasicCollection.asqs((axa)cue.yhx<PdfPencilMarkAnnotation>(dictionary => new PdfPencilMarkAnnotation(dictionary)));
	}

	private PdfPencilMarkAnnotation(PdfDictionary dictionary)
		: base(dictionary)
	{
	}

	internal static bool apyb()
	{
		return writePathByDefault;
	}

	internal static void apyb(bool value)
	{
		writePathByDefault = value;
	}

	internal static PdfPencilMarkAnnotation apyb(PdfRectangle bounds)
	{
		PdfPencilMarkAnnotation pdfPencilMarkAnnotation = new PdfPencilMarkAnnotation(PdfDictionary.Create());
		pdfPencilMarkAnnotation.__nec21002424bbcb1bf33a4390(bounds);
		return pdfPencilMarkAnnotation;
	}

	/// <summary>
	/// A fresh annotation gets type Ink, the given bounds and an empty ink list.
	/// </summary>
	private protected override void __nec21002424bbcb1bf33a4390(PdfRectangle bounds)
	{
		this.apsl(PdfAnnotationType.Ink);
		this.apsm(bounds);
		SetInkList(PdfArray.Create());
	}

	public override PdfAnnotationType AnnotationType => PdfAnnotationType.Ink;

	public PdfPencilMarkAppearance Appearance => appearance ?? (appearance = new PdfPencilMarkAppearance(this));

	private PdfArray GetInkList()
	{
		return (PdfArray)apsj.asuo(inkListEntry);
	}

	private void SetInkList(PdfArray value)
	{
		apsj.asuo(inkListEntry, value);
	}

	private PdfArray GetPath()
	{
		return (PdfArray)apsj.asuo(pathEntry);
	}

	private void SetPath(PdfArray value)
	{
		apsj.asuo(pathEntry, value);
	}

	internal bool apye()
	{
		return apsj.ContainsKey(pathEntry.ajoc());
	}

	/// <summary>
	/// Once built, the same collection is returned on every later read.
	/// </summary>
	public PdfSubpathCollection Subpaths
	{
		get
		{
			if (subpaths == null)
			{
				PdfArray pdfArray = GetPath();
				subpaths = ((pdfArray != null) ? PdfSubpathCollection.areh(this, pdfArray, false) : PdfSubpathCollection.arei(this, GetInkList(), false));
			}
			return subpaths;
		}
	}

	internal void apyb(PdfSubpathCollection? source)
	{
		if (subpaths == null)
		{
			// With no collection yet, one is built from source.arej() or left empty. Otherwise the
			// existing collection is cleared and refilled with clones, which keeps its identity.
			// The forced apyc call then writes the result to the dictionary.
			subpaths = ((source != null) ? new PdfSubpathCollection(this, source.arej()) : new PdfSubpathCollection(this));
		}
		else
		{
			subpaths.Clear();
			if (source != null)
			{
				for (int i = 0; i < source.Count; i++)
				{
					subpaths.Add(source[i].Clone());
				}
			}
		}
		apyc(true);
	}

	public PdfPencilMarkAnnotation BeginSubpath(PdfPoint startPoint)
	{
		return this.apyb(startPoint, false);
	}

	public PdfPencilMarkAnnotation BeginSubpath(double startPointX, double startPointY)
	{
		return this.apyb(new PdfPoint(startPointX, startPointY), false);
	}

	/// <summary>
	/// Returns this so that calls can be chained, as every builder method here does.
	/// </summary>
	internal PdfPencilMarkAnnotation apyb(PdfPoint startPoint, bool isClosed)
	{
		Subpaths.Add(new PdfSubpath(startPoint, isClosed));
		return this;
	}

	internal PdfPencilMarkAnnotation apyb(double startPointX, double startPointY, bool isClosed)
	{
		return this.apyb(new PdfPoint(startPointX, startPointY), isClosed);
	}

	/// <summary>
	/// The segment is added to the subpath returned by Subpaths.arek().
	/// </summary>
	public PdfPencilMarkAnnotation LineTo(PdfPoint endPoint)
	{
		Subpaths.arek().Segments.Add(new PdfLineSegment(endPoint));
		return this;
	}

	public PdfPencilMarkAnnotation LineTo(double endPointX, double endPointY)
	{
		return LineTo(new PdfPoint(endPointX, endPointY));
	}

	public PdfPencilMarkAnnotation BezierTo(PdfPoint controlPoint1, PdfPoint controlPoint2, PdfPoint endPoint)
	{
		// A PdfLineSegment made from two control points and an end point holds the cubic curve.
		Subpaths.arek().Segments.Add(new PdfLineSegment(controlPoint1, controlPoint2, endPoint));
		return this;
	}

	public PdfPencilMarkAnnotation BezierTo(double controlPoint1X, double controlPoint1Y, double controlPoint2X, double controlPoint2Y, double endPointX, double endPointY)
	{
		return BezierTo(new PdfPoint(controlPoint1X, controlPoint1Y), new PdfPoint(controlPoint2X, controlPoint2Y), new PdfPoint(endPointX, endPointY));
	}

	public PdfPencilMarkAnnotation ArcTo(PdfSize radius, PdfPoint endPoint, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0.0)
	{
		// The sweep flag handed to the callee is the opposite of isSweepDirectionClockwise.
		Subpaths.areh().__nd7ee7c08b37ae9a750749f3c(new nl(radius.Width, radius.Height), endPoint.arcu(), !isSweepDirectionClockwise, isLargeArc, rotationAngle, true, false);
		return this;
	}

	public PdfPencilMarkAnnotation ArcTo(double radiusX, double radiusY, double endPointX, double endPointY, bool isSweepDirectionClockwise = false, bool isLargeArc = false, double rotationAngle = 0.0)
	{
		return ArcTo(new PdfSize(radiusX, radiusY), new PdfPoint(endPointX, endPointY), isSweepDirectionClockwise, isLargeArc, rotationAngle);
	}

	internal PdfPencilMarkAnnotation apyf()
	{
		Subpaths.arek().IsClosed = true;
		return this;
	}

	internal PdfPencilMarkAnnotation apyb(PdfPoint center, PdfSize size)
	{
		// Adds a new closed subpath built from a center point and a width and height.
		Subpaths.Add(new PdfSubpath(center, size.Width, size.Height, true));
		return this;
	}

	internal PdfPencilMarkAnnotation apyb(double centerX, double centerY, double width, double height)
	{
		return this.apyb(new PdfPoint(centerX, centerY), new PdfSize(width, height));
	}

	internal PdfPencilMarkAnnotation apyc(PdfPoint point, PdfSize size)
	{
		Subpaths.areh().advg(point.arcu(), new nl(size.Width, size.Height), true, true);
		return this;
	}

	internal PdfPencilMarkAnnotation apyc(double pointX, double pointY, double width, double height)
	{
		return apyc(new PdfPoint(pointX, pointY), new PdfSize(width, height));
	}

	private protected override PdfAppearance __n535f8a0613ffefab16ccf5a1()
	{
		return Appearance;
	}

	internal override PdfAnnotation __na9c845687793f3bb0ebb6421(PdfRectangle bounds)
	{
		return apyb(bounds);
	}

	internal override void __nec21002424bbcb1bf33a4390(PdfAnnotation source)
	{
		base.__nec21002424bbcb1bf33a4390(source);
		CopyInkFrom((PdfPencilMarkAnnotation)source);
	}

	private void CopyInkFrom(PdfPencilMarkAnnotation source)
	{
		PdfArray pdfArray = source.GetInkList();
		PdfArray pdfArray2 = source.GetPath();
		PdfDocument ausj = ((PdfAnnotation)this).ausj;
		// Within one document the arrays are copied with asrl(true); across documents they are
		// passed through asyx with this annotation's document. A null path stays null.
		if (object.ReferenceEquals(ausj, ((PdfAnnotation)source).ausj))
		{
			SetInkList((PdfArray)pdfArray.asrl(true));
			SetPath((PdfArray)pdfArray2?.asrl(true));
		}
		else
		{
			SetInkList((PdfArray)pdfArray.asyx(ausj));
			SetPath((PdfArray)pdfArray2?.asyx(ausj));
		}
	}

	/// <summary>
	/// Trace: with changeVersion 3, syncedVersion 2 and force false, both entries are written,
	/// syncedVersion becomes 3 and true is returned. A second call then returns false until another
	/// change arrives. The path entry is written when arel() holds, when the entry already exists
	/// or when writePathByDefault is set; otherwise null is stored.
	/// </summary>
	internal bool apyc(bool force)
	{
		if (force || syncedVersion != changeVersion)
		{
			PdfSubpathCollection pdfSubpathCollection = Subpaths;
			SetInkList(pdfSubpathCollection.areh(0.25));
			SetPath((pdfSubpathCollection.arel() || apsj.ContainsKey(pathEntry.ajoc()) || apyb()) ? pdfSubpathCollection.arem() : null);
			syncedVersion = changeVersion;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reports stroke painting, nonzero winding for both fill rules and round caps; the two fill
	/// rule setters throw NotSupportedException.
	/// </summary>
	cih fch.__nbc8d6321ae72f1888d8fc0dc()
	{
		return cih.Stroke;
	}

	PdfFillRule fch.__ndecb61828f73e5349e294df7()
	{
		return PdfFillRule.NonzeroWindingNumber;
	}

	void fch.__nbc8d6321ae72f1888d8fc0dc(PdfFillRule value)
	{
		throw new NotSupportedException();
	}

	PdfFillRule fch.__n34d757e9851cd9e04e61c587()
	{
		return PdfFillRule.NonzeroWindingNumber;
	}

	void fch.__ndecb61828f73e5349e294df7(PdfFillRule value)
	{
		throw new NotSupportedException();
	}

	PdfLineCap fch.__nab5d628d473b5c70fcf113ba()
	{
		return PdfLineCap.Round;
	}

	/// <summary>
	/// Change notice: bumps changeVersion so that the next apyc call writes, then calls apvo on the
	/// appearance.
	/// </summary>
	void fch.__nde0d1d01bc7b412492429118()
	{
		changeVersion++;
		Appearance.apvo();
	}
}
