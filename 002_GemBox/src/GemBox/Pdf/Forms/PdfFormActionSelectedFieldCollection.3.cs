namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents all of the form fields whose values are to be submitted or reset by a reset-form or submit-form action in a PDF document.
/// </summary>
public sealed class PdfFormActionSelectedFieldCollection : PdfCollection<string> {

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
									private readonly PdfDictionary owner;
	
	/// <summary>
	/// The collection holds no items of its own; every read and write goes straight to the Fields
	/// array of the owning action dictionary.
	/// </summary>
	internal PdfFormActionSelectedFieldCollection(PdfDictionary owner) : base(ItemSequence) {
		this.owner = owner;
	}
				
	/// <summary>
	/// Items live in the owner's Fields array rather than a base collection, so the inherited
	/// source and the item conversion hooks are unsupported.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override PdfBasicCollection Source
		=> throw new NotSupportedException();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntry FieldsEntry = new PdfEntry(StringTable.Get(976853267), PdfType.Array, 460, PdfVersion.PDF_1_0, PdfMode.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfSequence ItemSequence = new PdfSequence(PdfType.String | PdfType.Dictionary, 460, PdfMode.Required, null);
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfArray FieldArray {
		get => (PdfArray) owner.Get(FieldsEntry);
		set => owner.Set(FieldsEntry, value);
	}
	
	private PdfArray GetOrCreateArray() {
		var array = FieldArray;
		if (array == null)
			FieldArray = array = PdfArray.Create();
		
		return array;
	}
		
	/// <summary>
	/// Gets or sets a value indicating whether the action applies to all of the form fields in the document.
	/// </summary>
	public bool All {
		// An absent Fields array means the action applies to every field, so All and an empty
		// array are distinct states: an empty array selects no fields.
		get => FieldArray == null;
		set {
			// The guard keeps an existing list intact when All is set to false while already
			// false; switching to true discards the list.
			if (value != All)
				FieldArray = value ? null : PdfArray.Create();
		}
	}
		
	/// <summary>
	/// Gets or sets a value indicating whether the form fields must be excluded from submission or reset.
	/// </summary>
	public bool Excluded {
		// Bit 1 of the action flags is shared with the other submit flags, so only that bit is
		// read and written here.
		get => BitHelper.IsSet((int) PdfSubmitFormAction.GetFlags(owner), 1);
		set {
			if (value != Excluded)
				PdfSubmitFormAction.SetFlags(owner, (SubmitFormFlags) BitHelper.Set((int) PdfSubmitFormAction.GetFlags(owner), 1, value));
		}
	}
	
	/// <summary>
	/// Adds the specified form field to this collection.
	/// </summary>
	/// <param name="field">The form field.</param>
	/// <exception cref="ArgumentNullException"><paramref name="field"/> is <see langword="null"/>.</exception>
	public void Add(PdfField field) {
		Argument.CheckIfNotNull(field, nameof(field));
				
		var array = GetOrCreateArray();
		var count = array.Count;
		
		// A field that has an indirect object is stored by reference; otherwise it falls back to
		// its name as a string, which later reads return unchanged.
		array.Insert(count, ItemSequence, field.GetUnderlyingObject().Indirect ?? PdfString.Create(field.Name));
	}
		
	/// <inheritdoc cref="PdfCollection{T}.CountCore"/>
	[SpecialName]
	private protected override int CountCore()
		=> FieldArray?.Count ?? 0;

	[SpecialName]
	private protected override int VersionCore()
		=> FieldArray?.GetVersion() ?? 0;

	private protected override string ToItem(PdfBasicObject value)
		=> throw new NotSupportedException();

	private protected override PdfBasicObject FromItem(string item)
		=> throw new NotSupportedException();

	/// <inheritdoc cref="PdfCollection{T}.RemoveAtCore(int)"/>
	private protected override void RemoveAtCore(int index)
		 => FieldArray?.RemoveAt(index);
			
	/// <inheritdoc cref="PdfCollection{T}.GetCore(int)"/>
	private protected override string GetCore(int index) {
		// The bound is checked before the array is read, so an absent array gives a range error
		// for any index.
		if (index is < 0 || index >= CountCore())
			throw new ArgumentOutOfRangeException(nameof(index), index, Utility.FormatRange(0, CountCore() - 1));

		return ToName(FieldArray?.Get(index, ItemSequence));
	}
			
	/// <inheritdoc cref="PdfCollection{T}.SetCore(int, T)"/>
	private protected override void SetCore(int index, string item) {
		if (index is < 0 || index >= CountCore())
			throw new ArgumentOutOfRangeException(nameof(index), index, Utility.FormatRange(0, CountCore() - 1));
		
		Argument.CheckIfNotNull(item, nameof(item));

		// Replacing an item always stores a name string, even where the slot held a field
		// reference.
		GetOrCreateArray().Set(index, ItemSequence, PdfString.Create(item));
	}
			
	/// <inheritdoc cref="PdfCollection{T}.InsertCore(int, T)"/>
	private protected override void InsertCore(int index, string item) {
		if (index is < 0 || index > CountCore())
			throw new ArgumentOutOfRangeException(nameof(index), index, Utility.FormatRange(0, CountCore()));
		
		Argument.CheckIfNotNull(item, nameof(item));

		GetOrCreateArray().Insert(index, ItemSequence, PdfString.Create(item));
	}
			
	/// <inheritdoc cref="PdfCollection{T}.IndexOfCore(T)"/>
	private protected override int IndexOfCore(string item) {
		var array = FieldArray;
		if (array != null) {
			for (var i = 0; i < array.Count; i++) {
				if (ToName(array.Get(i, ItemSequence)) == item)
					return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Array entries may be field dictionaries or strings; a dictionary is resolved to its field's
	/// name and any other object yields null.
	/// </summary>
	private static string ToName(PdfBasicObject @object) {
		return @object switch {
			PdfDictionary dictionary =>
				((PdfField) dictionary.Wrapper ?? PdfField.FromDictionary(dictionary)).Name,
			PdfString pdfString =>
				pdfString.ToString(),
			_ => null,
		};
	}
}
