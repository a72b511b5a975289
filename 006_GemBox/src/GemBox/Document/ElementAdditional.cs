/*
 * Two inline elements mark the start and end of an editable range, each with an Id that its
 * constructor rejects when null. The start marker also holds an editor name, an editing group and
 * two optional indexes, which are read and written only through internal getter and setter
 * methods. Copying goes through CreateCopy, which builds a new element for a given DocumentModel
 * by way of a private copy constructor. Each element passes itself to a visitor method for
 * handling specific to its type.
 */
using System;
using System.Diagnostics;
using System.Globalization;
#nullable disable

namespace GemBox.Document;

public sealed partial class EditableRangeEnd : Inline
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
	{
		get
		{
			return ElementType.EditableRangeEnd;
		}
	}

	public string Id { get; }

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override string DebuggerDisplay
	{
		get
		{
			return string.Format((IFormatProvider)CultureInfo.InvariantCulture, StringResources.axeq(1436066098), (object)base.DebuggerDisplay, (object)Id);
		}
	}

	public EditableRangeEnd(DocumentModel document, string id)
		: base(document)
	{
		// A null id throws here, so Id is never null on a constructed end marker.
		Id = id ?? throw new ArgumentNullException(StringResources.axeq(1436248063));
	}

	/// <summary>
	/// The copy takes the source's Id but belongs to the document passed in, which may differ from
	/// the source's document.
	/// </summary>
	private EditableRangeEnd(DocumentModel document, EditableRangeEnd source)
		: this(document, source.Id)
	{
	}

	internal override Element CreateCopy(DocumentModel document)
	{
		return new EditableRangeEnd(document, this);
	}

	public EditableRangeEnd Clone()
	{
		return (EditableRangeEnd)(object)Clone(false);
	}

	internal override void __nfd0522afd1accc9e6b5aa37e(ElementVisitor visitor)
	{
		visitor.__n0ed18acb7b71e075ace7bd4f(this);
	}
}

public sealed partial class EditableRangeStart : Inline
{
	/// <summary>
	/// Null means no index is set; a value arrives only through SetFirstIndex, including when one
	/// is taken from a source in the copy constructor.
	/// </summary>
	private int? firstIndex;

	private int? lastIndex;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public override ElementType ElementType
	{
		get
		{
			return ElementType.EditableRangeStart;
		}
	}

	public string Id { get; }

	public string Editor { get; set; }

	public EditingGroup EditorGroup { get; set; }

	internal int? GetFirstIndex()
	{
		return firstIndex;
	}

	internal void SetFirstIndex(int? value)
	{
		firstIndex = value;
	}

	internal int? GetLastIndex()
	{
		return lastIndex;
	}

	internal void SetLastIndex(int? value)
	{
		lastIndex = value;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	protected override string DebuggerDisplay
	{
		get
		{
			return string.Format((IFormatProvider)CultureInfo.InvariantCulture, StringResources.axeq(1436066098), (object)base.DebuggerDisplay, (object)Id);
		}
	}

	public EditableRangeStart(DocumentModel document, string id)
		: base(document)
	{
		Id = id ?? throw new ArgumentNullException(StringResources.axeq(1436248052));
	}

	private EditableRangeStart(DocumentModel document, EditableRangeStart source)
		: this(document, source.Id)
	{
		// The chained constructor has already set and null-checked Id, so only the remaining state
		// is taken from the source; null indexes stay null.
		Editor = source.Editor;
		EditorGroup = source.EditorGroup;
		SetFirstIndex(source.GetFirstIndex());
		SetLastIndex(source.GetLastIndex());
	}

	internal override Element CreateCopy(DocumentModel document)
	{
		return new EditableRangeStart(document, this);
	}

	public EditableRangeStart Clone()
	{
		return (EditableRangeStart)(object)Clone(false);
	}

	internal override void __nfd0522afd1accc9e6b5aa37e(ElementVisitor visitor)
	{
		visitor.__n0ed18acb7b71e075ace7bd4f(this);
	}
}
