/*
 * Exposes a PdfArray as a collection of ints, reading each element as a PdfInteger and creating
 * new elements as PdfInteger. The static constructor registers a factory that wraps arrays on
 * demand. The constructor stores the wrapper in the array's State.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class IntegerArray : PdfCollection<int>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly PdfArray Items;

	static IntegerArray()
		=> PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForArray<IntegerArray>(x => new IntegerArray(x, null)));

	public IntegerArray(PdfArray a, ArrayElementInfo b = null)
		: base(b ?? ColorValues.auyg)
	{
		this.Items = a;
		this.Items.State = this;
	}

	public IntegerArray()
		: this(PdfArray.Create(), null)
	{
	}

	/// <summary>
	/// Returns null for null input and returns an existing IntegerArray unchanged; any other list
	/// is copied element by element into a new PdfArray.
	/// </summary>
	public static IntegerArray FromList(IList<int> a)
	{
		if (a == null)
		{
			return null;
		}

		var b = a as IntegerArray;
		if (b != null)
		{
			return b;
		}

		var c = PdfArray.Create(a.Count);

		for (var i = 0; i < a.Count; i++)
		{
			c.Add(PdfInteger.Create(a[i]));
		}

		return new IntegerArray(c, null);
	}

	internal sealed override PdfBasicCollection Source
		=> this.Items;

	internal sealed override PdfArray GetArray()
		=> this.Items;

	private protected sealed override int ReadItem(PdfBasicObject a)
		=> ((PdfInteger)a).Value;

	private protected sealed override PdfBasicObject CreateItem(int a)
		=> PdfInteger.Create(a);
}
