/*
 * Thin front end over the base class uc. The Apply methods pass bounding boxes or commands to base
 * members with a fixed ClipKind and painting flag. The Execute overloads clear the output boxes,
 * run nla and then nmn or nms, and return the base nhy flag.
 */
using System.Runtime.CompilerServices;

internal sealed class KeyboardActionHandler : uc
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void ApplyKeyEvent(PointList3 element, ClipKind elementType, bool isPaintingType)
	{
		nkc(element, elementType, isPaintingType);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyCommand(fdt op)
	{
		nke(op);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal void ApplyFormat(bml bbox, ClipKind elementType, bool isPaintingType)
	{
		nkd(bbox, elementType, isPaintingType);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyToSubject(bml subjectBBox)
	{
		ApplyFormat(subjectBBox, ClipKind.Subject, isPaintingType: false);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyToSubjectForced(bml subjectBBox)
	{
		ApplyFormat(subjectBBox, ClipKind.Subject, isPaintingType: true);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ApplyToClip(bml clipBBox)
	{
		ApplyFormat(clipBBox, ClipKind.Clip, isPaintingType: false);
	}

	/// <summary>
	/// Any exception from nla or the collecting call is swallowed and sets the result to false. njr
	/// runs afterwards in both cases because it sits outside the try.
	/// </summary>
	public bool Execute(ShapeCombineMode stream, PathGeometry6 page, bml subjectBBox, bml clipBBox)
	{
		subjectBBox.Clear();
		clipBBox.Clear();
		try
		{
			nla(stream, page);
			nmn(subjectBBox, clipBBox);
		}
		catch
		{
			nhy = false;
		}
		njr();
		return nhy;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Execute(ShapeCombineMode stream, PathGeometry6 page, bml subjectBBox)
	{
		// Overloads without a clip box pass a new bml(0), so the main overload always has one to
		// clear.
		return Execute(stream, page, subjectBBox, new bml(0));
	}

	public bool Execute(ShapeCombineMode stream, PathGeometry6 page, dbh subjectBBoxes, bml clipBBox)
	{
		subjectBBoxes.abtp();
		clipBBox.Clear();
		// Only this overload sets nhx before running.
		nhx = true;
		try
		{
			nla(stream, page);
			nms(subjectBBoxes, clipBBox);
		}
		catch
		{
			nhy = false;
		}
		njr();
		return nhy;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Execute(ShapeCombineMode stream, PathGeometry6 page, dbh subjectBBoxes)
	{
		return Execute(stream, page, subjectBBoxes, new bml(0));
	}

	public uc.ue Options
	{
		get
		{
			return nic;
		}
		set
		{
			nic = value;
		}
	}
}
