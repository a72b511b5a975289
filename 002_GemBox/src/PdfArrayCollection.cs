/*
 * Presents a PdfArray as a typed collection by converting each element with the two delegates
 * given at construction. Setting array.State ties the array back to this wrapper. Source and
 * GetInnerArray both return the same array.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class PdfArrayCollection<T> : PdfCollection<T>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PdfArray array;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Func<PdfBasicObject, T> fromObject;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Func<T, PdfBasicObject> toObject;
	public PdfArrayCollection(PdfArray a, Func<PdfBasicObject, T> b, Func<T, PdfBasicObject> c, ArrayElementInfo d = null) : base(d)
	{
		array = a;
		array.State = this;
		fromObject = b;
		toObject = c;
	}
	internal sealed override PdfBasicCollection Source
	{
		get
		{
			return array;
		}
	}
	[SpecialName]
	internal sealed override PdfArray GetInnerArray()
	{
		return array;
	}
	/// <summary>
	/// Only the PdfArray is held here, with no converted copies, so every read runs fromObject
	/// again on the element.
	/// </summary>
	private protected sealed override T ConvertFromObject(PdfBasicObject a)
	{
		return fromObject.Invoke(a);
	}
	private protected sealed override PdfBasicObject ConvertToObject(T a)
	{
		return toObject.Invoke(a);
	}
}
