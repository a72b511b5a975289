/*
 * Stores a tracked change to table cell formatting, keeping the cell properties in a
 * CellFormatData object passed to the Revision base. Every constructor ends in
 * InitializeCellFormat, which records the owning document and fills in a missing format with that
 * document's default cell format. The CellFormat getter returns a new TableCellFormat wrapper over
 * this revision. The setter and SetFormat both write back into the same data object, and both
 * treat null as a reset to the default format.
 */
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Document.Tracking {
	/// <summary>Represents a tracked change of the table cell formatting.</summary>
	public partial class TableCellFormatRevision : Revision, IFormatAccessor<CellFormatProperties>, IFormatQuery<CellFormatProperties> {

		/// <summary>Initializes a new instance of the <see cref="TableCellFormatRevision"/> class and specifies the document where it is defined.</summary>
		/// <param name="document">Specifies the document where <see cref="TableCellFormatRevision"/> is defined.</param>
		public TableCellFormatRevision(DocumentModel document) : base(new CellFormatData()) {
			Guard.NotNull(document, StringResources.GetString(1436185146));
			// Sets ownerDocument, which the CellFormat setter and SetFormat later use to look up
			// the default cell format.
			InitializeCellFormat(document);
		}
		internal TableCellFormatRevision(Element element, CellFormatData data) : base(element, data) { InitializeCellFormat(element.Document); }
		internal TableCellFormatRevision(Style style, CellFormatData data) : base(style, data) { InitializeCellFormat(style.Document); }
		/// <summary>
		/// The cast holds because every constructor gives the base class a CellFormatData instance.
		/// </summary>
		internal CellFormatData GetCellFormatData() { return (CellFormatData)GetRevisionData(); }

		internal void InitializeCellFormat(DocumentModel document) {
			ownerDocument = document;
			// Only a null format is replaced, so data given to the internal constructors keeps
			// whatever format it already holds.
			if (GetCellFormatData().GetCellFormat() == null) GetCellFormatData().SetCellFormat(ownerDocument.GetFormatCache().GetDefaultCellFormat());
		}

		/// <summary>Gets or sets the table cell formatting.</summary>
		public GemBox.Document.Tables.TableCellFormat CellFormat {

			get { return new GemBox.Document.Tables.TableCellFormat(this); }

			[param: AllowNull]
			set {
				if (value == null) {
					GetCellFormatData().SetCellFormat(ownerDocument.GetFormatCache().GetDefaultCellFormat());
				}
				else {
					CellFormatProperties format = GetCellFormatData().GetCellFormat();
					// The stored format is passed by ref, so CopyTo can swap in a different
					// instance, and whatever it leaves in the variable is stored on the next line.
					value.CopyTo(this, ref format);
					GetCellFormatData().SetCellFormat(format);
				}
			}
		}

		bool IFormatQuery<CellFormatProperties>.TryGetValue<U>(System.Func<CellFormatProperties, U> selector, out U value) { return GetCellFormatData().GetCellFormat().TryGetValue<U>(selector, out value); }
		CellFormatProperties IFormatAccessor<CellFormatProperties>.GetFormat() { return GetCellFormatData().GetCellFormat(); }
		void IFormatAccessor<CellFormatProperties>.SetFormat(CellFormatProperties format) { GetCellFormatData().SetCellFormat(format ?? ownerDocument.GetFormatCache().GetDefaultCellFormat()); }
		/// <summary>
		/// The pointer comes from the format cache of the document that owns the stored format, not
		/// from ownerDocument.
		/// </summary>
		IFormatPointer<CellFormatProperties> IFormatAccessor<CellFormatProperties>.GetFormatPointer() { return GetCellFormatData().GetCellFormat().GetDocument().GetFormatCache().GetCellFormatPointer(); }
	}
}
