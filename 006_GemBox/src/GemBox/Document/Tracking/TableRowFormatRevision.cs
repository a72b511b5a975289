/*
 * Stores a tracked change to table row formatting, with the row properties held in a RowFormatData
 * object given to the Revision base. Each constructor ends with InitializeRowFormat, which keeps
 * the owning document and assigns its default row format whenever the data carries none. Reading
 * RowFormat creates a new TableRowFormat wrapper bound to this revision. Assigning through
 * RowFormat or SetFormat updates the same data object, and a null value restores the default row
 * format.
 */
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document.Tracking {
	/// <summary>Represents a tracked change of the table row formatting.</summary>
	public partial class TableRowFormatRevision : Revision, IFormatAccessor<RowFormatProperties>, IFormatQuery<RowFormatProperties> {

		/// <summary>Initializes a new instance of the <see cref="TableRowFormatRevision"/> class and specifies the document where it is defined.</summary>
		/// <param name="document">Specifies the document where <see cref="TableRowFormatRevision"/> is defined.</param>
		public TableRowFormatRevision(DocumentModel document) : base(new RowFormatData()) {
			Guard.NotNull(document, StringResources.GetString(1436185146));
			// Stores ownerDocument first, because the RowFormat setter and SetFormat later use it
			// to fetch the default row format.
			InitializeRowFormat(document);
		}
		internal TableRowFormatRevision(Element element, RowFormatData data) : base(element, data) { InitializeRowFormat(element.Document); }
		internal TableRowFormatRevision(Style style, RowFormatData data) : base(style, data) { InitializeRowFormat(style.Document); }
		/// <summary>
		/// Safe as a cast only because every constructor hands a RowFormatData to the base.
		/// </summary>
		internal RowFormatData GetRowFormatData() { return (RowFormatData)GetRevisionData(); }

		internal void InitializeRowFormat(DocumentModel document) {
			ownerDocument = document;
			// Replaces only a null format, leaving any format already present in data from the
			// internal constructors.
			if (GetRowFormatData().GetRowFormat() == null) GetRowFormatData().SetRowFormat(ownerDocument.GetFormatCache().GetDefaultRowFormat());
		}

		/// <summary>Gets or sets the table row formatting.</summary>
		public GemBox.Document.Tables.TableRowFormat RowFormat {

			get { return new GemBox.Document.Tables.TableRowFormat(this); }

			[param: AllowNull]
			set {
				if (value == null) {
					GetRowFormatData().SetRowFormat(ownerDocument.GetFormatCache().GetDefaultRowFormat());
				}
				else {
					RowFormatProperties format = GetRowFormatData().GetRowFormat();
					// The format is passed by ref and may be exchanged by CopyTo, so the resulting
					// variable is what gets stored next.
					value.CopyTo(this, ref format);
					GetRowFormatData().SetRowFormat(format);
				}
			}
		}

		bool IFormatQuery<RowFormatProperties>.TryGetValue<U>(System.Func<RowFormatProperties, U> selector, out U value) { return GetRowFormatData().GetRowFormat().TryGetValue<U>(selector, out value); }
		RowFormatProperties IFormatAccessor<RowFormatProperties>.GetFormat() { return GetRowFormatData().GetRowFormat(); }
		void IFormatAccessor<RowFormatProperties>.SetFormat(RowFormatProperties format) { GetRowFormatData().SetRowFormat(format ?? ownerDocument.GetFormatCache().GetDefaultRowFormat()); }
		/// <summary>
		/// Reaches the pointer through the stored format's document, which is not necessarily
		/// ownerDocument.
		/// </summary>
		IFormatPointer<RowFormatProperties> IFormatAccessor<RowFormatProperties>.GetFormatPointer() { return GetRowFormatData().GetRowFormat().GetDocument().GetFormatCache().GetRowFormatPointer(); }
	}
}
