/*
 * Stores a tracked change to table formatting, keeping table properties in a TableFormatData
 * object handed to the Revision base. All three constructors call InitializeTableFormat, which
 * remembers the owning document and puts the document's default table format in place when the
 * data has none. TableFormat builds a fresh TableFormat wrapper around this revision on each read.
 * Writes through the property setter or the explicit SetFormat go into the same data object, and
 * null stands for the default table format.
 */
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document.Tracking {
	/// <summary>Represents a tracked change of the table formatting.</summary>
	public partial class TableFormatRevision : Revision, IFormatAccessor<TableFormatProperties>, IFormatQuery<TableFormatProperties> {

		/// <summary>Initializes a new instance of the <see cref="TableFormatRevision"/> class and specifies the document where it is defined.</summary>
		/// <param name="document">Specifies the document where <see cref="TableFormatRevision"/> is defined.</param>
		public TableFormatRevision(DocumentModel document) : base(new TableFormatData()) { InitializeTableFormat(document); }
		internal TableFormatRevision(Element element, TableFormatData data) : base(element, data) { InitializeTableFormat(element.Document); }
		internal TableFormatRevision(Style style, TableFormatData data) : base(style, data) { InitializeTableFormat(style.Document); }
		/// <summary>
		/// Valid because each constructor supplies a TableFormatData to the base class.
		/// </summary>
		internal TableFormatData GetTableFormatData() { return (TableFormatData)GetRevisionData(); }

		internal void InitializeTableFormat(DocumentModel document) {
			// ownerDocument must be set here because the setter and SetFormat resolve the default
			// table format through it.
			ownerDocument = document;
			// Existing formats in data supplied to the internal constructors are left unchanged;
			// only null is filled.
			if (GetTableFormatData().GetTableFormat() == null) GetTableFormatData().SetTableFormat(ownerDocument.GetFormatCache().GetDefaultTableFormat());
		}

		/// <summary>Gets or sets the table formatting.</summary>
		public GemBox.Document.Tables.TableFormat TableFormat {

			get { return new GemBox.Document.Tables.TableFormat(this); }

			[param: AllowNull]
			set {
				if (value == null) {
					GetTableFormatData().SetTableFormat(ownerDocument.GetFormatCache().GetDefaultTableFormat());
				}
				else {
					TableFormatProperties format = GetTableFormatData().GetTableFormat();
					// CopyTo receives the current format by ref and may replace it, so the
					// variable is written back rather than assuming an in-place edit.
					value.CopyTo(this, ref format);
					GetTableFormatData().SetTableFormat(format);
				}
			}
		}

		bool IFormatQuery<TableFormatProperties>.TryGetValue<U>(System.Func<TableFormatProperties, U> selector, out U value) { return GetTableFormatData().GetTableFormat().TryGetValue<U>(selector, out value); }
		TableFormatProperties IFormatAccessor<TableFormatProperties>.GetFormat() { return GetTableFormatData().GetTableFormat(); }
		void IFormatAccessor<TableFormatProperties>.SetFormat(TableFormatProperties format) { GetTableFormatData().SetTableFormat(format ?? ownerDocument.GetFormatCache().GetDefaultTableFormat()); }
		/// <summary>
		/// Uses the format cache of the stored format's own document rather than ownerDocument.
		/// </summary>
		IFormatPointer<TableFormatProperties> IFormatAccessor<TableFormatProperties>.GetFormatPointer() { return GetTableFormatData().GetTableFormat().GetDocument().GetFormatCache().GetTableFormatPointer(); }
	}
}
