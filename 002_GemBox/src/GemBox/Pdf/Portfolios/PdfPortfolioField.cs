namespace GemBox.Pdf.Portfolios;

using System;
using System.Diagnostics;
using GemBox.Pdf.Objects;

/// <summary>
/// Defines an additional field associated with portfolio files for the purpose of keeping track of metadata, such as description, color, source, and author.
/// </summary>
public sealed partial class PdfPortfolioField : PdfObject
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor NameFilter = new("N", PdfObjectType.String, 380, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor OrderFilter = new("O", PdfObjectType.Number, 380, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor VisibleFilter = new("V", PdfObjectType.Boolean, 380, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	static readonly PdfEntryDescriptor EditableFilter = new("E", PdfObjectType.Boolean, 380, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

	#endregion

	#region Constructors

	PdfPortfolioField(PdfDictionary dictionary)
	{
		this.dictionary = dictionary;
		this.dictionary.State = this;
	}

	internal PdfPortfolioField(string name, PdfPortfolioFieldDataType dataType, int? order, bool hidden, bool readOnly)
		: this(PdfDictionary.Create(5))
	{
		// Name is set first, so an invalid name throws before any other entry is written.
		this.Name = name;
		this.SetDataType(dataType);

		this.Order = order;

		this.Hidden = hidden;

		this.ReadOnly = readOnly;
	}

	#endregion

	#region Properties

	internal override PdfBasicCollection Source
	{
		get => this.dictionary;
	}

	#endregion

	#region Methods

	internal override PdfDictionary GetDictionary() => this.dictionary;

	internal static PdfPortfolioField CreateField(PdfPortfolioFieldDataType dataType, string name)
	{
		// Sets only Subtype and N. Order, V and E stay absent, which reads as no order, visible
		// and read-only.
		var field = new PdfPortfolioField(PdfDictionary.Create(2));
		field.SetDataType(dataType);
		field.Name = name;
		return field;
	}

	void SetDataType(PdfPortfolioFieldDataType dataType)
	{
		this.dictionary.SetEntry(PdfDictionary.SubtypeRule, EnumHelper.ToName(dataType));
	}

	/// <summary>
	/// Gets or sets the name of the field, also known as the key, to use when identifying a collection item in the tile and detail view.
	/// </summary>
	public string Name
	{
		// N is a required entry, and the getter assumes it is present.
		get => this.dictionary.GetEntry(NameFilter).ToString();

		set
		{
			// Empty strings are rejected too, with ArgumentNullException.
			this.dictionary.SetEntry(NameFilter,
				!String.IsNullOrEmpty(value) ? PdfString.Create(value) : throw new ArgumentNullException(
					nameof(value),
					$"{nameof(this.Name)} cannot be null, empty, or zeroed length"));
		}
	}

	/// <summary>
	/// Gets or sets the 1-based, ascending order in which to display the fields.
	/// </summary>
	/// <remarks>
	/// Fields without the order or with non-positive indexes are displayed after all of the fields with positive indexes.
	/// These fields are arranged alphabetically.
	/// </remarks>
	public int? Order
	{
		get => ((PdfInteger)this.dictionary.GetEntry(OrderFilter))?.Value;
		set => this.dictionary.SetEntry(OrderFilter, PdfInteger.Create(value));
	}

	/// <summary>
	/// Gets or sets a value indicating whether the field should be hidden in the UI.
	/// </summary>
	public bool Hidden
	{
		// An absent V entry reads as visible, so only hidden fields store V = false.
		get => !(((PdfBoolean)this.dictionary.GetEntry(VisibleFilter))?.Value ?? true);
		set => this.dictionary.SetEntry(VisibleFilter, value ? PdfBoolean.False : null);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the field should be read-only in the UI.
	/// </summary>
	public bool ReadOnly
	{
		// An absent E entry reads as read-only, so only editable fields store E = true. A field
		// made by CreateField therefore starts read-only.
		get => !(((PdfBoolean)this.dictionary.GetEntry(EditableFilter))?.Value ?? false);
		set => this.dictionary.SetEntry(EditableFilter, value ? null : PdfBoolean.True);
	}

	/// <inheritdoc/>
	public override string ToString() => $"{this.Name} ({this.DataType}) (Order: {this.Order}, Hidden: {this.Hidden}, ReadOnly: {this.ReadOnly})";

	internal static PdfPortfolioField FromDictionary(PdfBasicObject source)
	{
		var dictionary = (PdfDictionary)source.ResolveDirect();

		// Reuses the wrapper kept in State, so one dictionary maps to one PdfPortfolioField. The
		// constructor sets State for later lookups. A State of another type makes the cast throw.
		return dictionary.State is null
			? new PdfPortfolioField(dictionary)
			: (PdfPortfolioField)dictionary.State;
	}

	internal PdfBasicObject ToBasicObject() => this.dictionary.GetOwningContainer();

	#endregion
}
