/*
 * Holds a required array of dictionary-typed item groups inside an item collection PDF object.
 */
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed partial class ItemCollectionObject : PdfObject {
	private sealed class ArrayItemCollection : PdfOptionalCollection<ItemGroup2> {
		private static readonly ArrayElementInfo eListFlags;
		private readonly ItemCollectionObject _group;
		private readonly AnnotationHost _document;

		internal ArrayItemCollection(ItemCollectionObject group, AnnotationHost document) : base(document, eListFlags) {
			_group = group;
			_document = document;
		}

		static ArrayItemCollection() {
			eListFlags = new ArrayElementInfo(PdfObjectType2.Dictionary, 236, PdfRequirement.Required, default(PdfRequirement?));
		}

		private protected override PdfBasicObject GetBasicObject(ItemGroup2 element) => element.GetDictionary();

		/// <summary>
		/// Null items are rejected whether or not ignoreNull is set.
		/// </summary>
		private protected override void OnValidating2(int index, ItemGroup2 value, bool ignoreNull) {
			Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898152431));
		}

		/// <summary>
		/// When the list becomes empty, the owning object's Container value is set to null.
		/// </summary>
		private protected override void OnEmptied() {
			_group.Container.SetValue(null);
		}
	}
}
