/*
 * Wraps a PDF pattern dictionary as a content resource and reads and writes its pattern type,
 * colored flag and transformation matrix as entries of that dictionary. The constructor attaches
 * the wrapper to its dictionary. FromDictionary therefore returns an existing wrapper when one is
 * attached, and otherwise builds a tiling or shading pattern from the PatternType number. Cloning
 * works on the dictionary's stream-or-self container, and the cloned container is unwrapped back
 * to a dictionary and turned into a wrapper through FromDictionary.
 */
using System.Diagnostics;

namespace GemBox.Pdf.Content.Patterns;

using Objects;

internal abstract class PdfPattern : PdfContentResource
{
	internal sealed override PdfBasicCollection Source => dictionary;

	internal sealed override PdfDictionary Dictionary => dictionary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected readonly PdfDictionary dictionary;

	internal sealed override PdfObjectType Type
	{
		get => this.GetTypeValue(defaultValue: PdfObjectType.Pattern);
		set => this.SetTypeValue(value, defaultValue: PdfObjectType.Pattern);
	}

	public PdfPatternType PatternType
	{
		// The dictionary stores the type 1-based while the enum is read 0-based, so a stored 1
		// becomes enum value 0 and a stored 2 becomes value 1; the setter adds the 1 back.
		get => (PdfPatternType) (dictionary.GetValue<PdfInteger>(PatternTypeEntryInfo).Value - 1);
		internal set => dictionary[PatternTypeEntryInfo] = PdfInteger.Create((int) value + 1);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo PatternTypeEntryInfo = new("PatternType", PdfValueTypes.Number, 182, PdfVersion.PDF_1_0, PdfValueOptions.Required);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected abstract bool IsColoredCore { get; }

	public bool IsColored => IsColoredCore;

	public PdfMatrix Transform
	{
		get => PdfMatrix.FromArray((PdfArray) dictionary[MatrixEntryInfo]);
		// Assigning the identity matrix stores null, which removes the Matrix entry, so only
		// non-identity transforms are written.
		set => dictionary[MatrixEntryInfo] = value == PdfMatrix.Identity ? null : value.ToArray();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo MatrixEntryInfo = new("Matrix", PdfValueTypes.Array, 183, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

	internal static PdfPattern? FromDictionary(PdfDictionary dictionary)
	{
		// An attached wrapper is returned as it is, so one dictionary never gets two wrappers; the
		// cast assumes the attached object is a pattern.
		if (dictionary.AttachedObject != null)
			return (PdfPattern) dictionary.AttachedObject;

		// Any PatternType number other than 1 or 2 yields null rather than an exception.
		return dictionary.GetValue<PdfInteger>(PatternTypeEntryInfo).Value switch
		{
			1 => dictionary.GetOrCreateAttachedObject<PdfTilingPattern>(),
			2 => dictionary.GetOrCreateAttachedObject<PdfShadingPattern>(),
			_ => null
		};
	}

	private protected PdfPattern(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		// Attaching here is what lets FromDictionary and GetOrCreateAttachedObject find this same
		// instance later.
		this.dictionary.AttachedObject = this;
	}

	private protected sealed override PdfContentResource CloneIfNeededCore(PdfDocument document) => CloneIfNeeded(document);

	/// <summary>
	/// Clones entire object (all the items) if it does not already belongs to specified <see cref="PdfDocument"/>.
	/// </summary>
	/// <param name="document"><see cref="PdfDocument"/> to check attaching and clone.</param>
	/// <returns>New object if cloning was needed, otherwise this object.</returns>
	internal PdfPattern CloneIfNeeded(PdfDocument document)
	{
		// When a clone was made, the container may be a stream, so its dictionary is taken before
		// wrapping; the null-forgiving operator relies on the cloned dictionary keeping a known
		// PatternType.
		return VerifyOrSetOrClone(dictionary.StreamOrSelf, document, true, out var cloneContainer)
			? FromDictionary(cloneContainer.ObjectType == PdfBasicObjectType.Stream
				? ((PdfStream) cloneContainer).Dictionary
				: (PdfDictionary) cloneContainer)!
			: this;
	}

	/// <summary>
	/// Clones entire object (all the items) and stores it into the specified <paramref name="context"/>.
	/// </summary>
	/// <param name="context">Current clone context.</param>
	/// <returns>Cloned object with all items.</returns>
	internal PdfPattern Clone(PdfCloneContext context)
	{
		var source = dictionary.StreamOrSelf;
		// The stream-or-self container is cloned rather than the bare dictionary, and the result
		// is unwrapped the same way as in CloneIfNeeded.
		source = context.GetOrClone(source);

		return FromDictionary(source.ObjectType == PdfBasicObjectType.Stream
			? ((PdfStream) source).Dictionary
			: (PdfDictionary) source)!;
	}
}
