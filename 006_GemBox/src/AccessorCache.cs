/*
 * Lazily creates and caches five BorderBuilder wrappers, each bound to one fixed key of the PDF
 * dictionary behind the form field given to the constructor. Each getter builds its wrapper on the
 * first call from GetDictionary and a PdfDictionaryEntry key, then returns that same instance on
 * every later call. Callers therefore share one wrapper per key. The cache itself derives from
 * BorderBuilder and is built from the field.
 */
using System.Diagnostics;

internal sealed class AccessorCache : BorderBuilder
	{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private BorderBuilder firstKeyAccessor;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private BorderBuilder secondKeyAccessor;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private BorderBuilder thirdKeyAccessor;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private BorderBuilder fourthKeyAccessor;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private BorderBuilder fifthKeyAccessor;

	internal AccessorCache(FormFieldBase source) : base(source)
		{
		}

	/// <summary>
	/// Casts the stored ssu back to FormFieldBase. This holds because the only constructor takes a
	/// FormFieldBase.
	/// </summary>
	private PdfDictionary GetDictionary()
		{
		return ((FormFieldBase)this.ssu).__n40a31f4507e2f97af99c23f0();
		}

        public BorderBuilder GetFirstKeyAccessor()
		{
		// The dictionary is fetched only when the wrapper is first built. Later calls reuse the
		// cached wrapper without fetching the dictionary again.
		if (firstKeyAccessor == null)
			firstKeyAccessor = new BorderBuilder(new PdfDictionaryEntry(this.GetDictionary(), PdfDictionaryEntry.OcgKeyFour));

		return firstKeyAccessor;
		}

	public BorderBuilder GetSecondKeyAccessor()
		{
		if (secondKeyAccessor == null)
			secondKeyAccessor = new BorderBuilder(new PdfDictionaryEntry(this.GetDictionary(), PdfDictionaryEntry.agam));

		return secondKeyAccessor;
		}

	public BorderBuilder GetThirdKeyAccessor()
		{
		if (thirdKeyAccessor == null)
			thirdKeyAccessor = new BorderBuilder(new PdfDictionaryEntry(this.GetDictionary(), PdfDictionaryEntry.agan));

		return thirdKeyAccessor;
		}

        public BorderBuilder GetFourthKeyAccessor()
		{
		if (fourthKeyAccessor == null)
			fourthKeyAccessor = new BorderBuilder(new PdfDictionaryEntry(this.GetDictionary(), PdfDictionaryEntry.OcgKeySix));

		return fourthKeyAccessor;
		}

	public BorderBuilder GetFifthKeyAccessor()
		{
		if (fifthKeyAccessor == null)
			fifthKeyAccessor = new BorderBuilder(new PdfDictionaryEntry(this.GetDictionary(), PdfDictionaryEntry.agar));

		return fifthKeyAccessor;
		}
	}
