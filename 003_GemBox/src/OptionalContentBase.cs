/*
 * Serves as the base for optional content elements that wrap a PdfDictionary2. The constructor
 * stores the dictionary in oau and makes this object its Parent, and GetDrawing and Source both
 * return it.
 */
using System.Diagnostics;

/// <summary>
/// Represents an optional content element.
/// </summary>
internal abstract partial class OptionalContentBase : EncodingBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private MarkData wrapper;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] internal bool? visibleFlag;

	private protected OptionalContentBase(PdfDictionary2 drawing)
	{
		oau = drawing;
		oau.Parent = this;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly CryptParams[] optionalContentTypes = new CryptParams[]
	{
		CryptParams.OCG,
		CryptParams.OCMD,
	};

	internal sealed override PdfDictionary2 GetDrawing() => oau;

	internal sealed override ObjectCollectionBase Source => oau;

	internal static OptionalContentBase FromDrawing(PdfDictionary2 drawing)
	{
		// FromDrawing returns null for a null dictionary or when oay produces no content for it.
		if (drawing == null)
			return null;

		if (oay(drawing, out OptionalContentBase content))
			return content;

		return null;
	}

	/// <summary>
	/// Created on the first call and reused on every later call.
	/// </summary>
	internal MarkData GetWrapper() => wrapper ??= new MarkData(this);
}
