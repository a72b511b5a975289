using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.Internal;

namespace GemBox.Pdf
{
	[ComVisible(false)]
	public sealed class PdfPageObjectCollection : PdfCollection<PdfPageObject>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfPages owner;

		internal PdfPageObjectCollection(PdfPages owner) : base(schema)
		{
			this.owner = owner;

			// The kids array points back to this collection, so changes made to the array are
			// routed through the overrides below.
			owner.KidsValue.Owner = this;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfItemMetadata schema =
			new PdfItemMetadata(PdfObjectKind.Dictionary, 84, PdfKeyRequirement.RequiredIndirect, null);

		internal override PdfBasicCollection Source => owner.KidsValue;

		internal override PdfArray ArrayValue => owner.KidsValue;

		internal override PdfDictionary DictionaryValue => null;

		#region Page manipulation methods

		/// <summary>
		/// Adds a new blank <see cref="PdfPage">PDF page</see> at the end of collection.
		/// </summary>
		/// <returns>
		/// The new <see cref="PdfPage">PDF page</see>.
		/// </returns>
		public PdfPage AddPage() => InsertPage(Count);

		/// <summary>
		/// Inserts a new blank <see cref="PdfPage">PDF page</see> into the collection at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which to insert the new <see cref="PdfPage">PDF page</see>.
		/// <A HREF="#Param_index"><PARAM_REF>index</PARAM_REF></A></param>
		/// <returns>
		/// The new <see cref="PdfPage">PDF page</see>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the collection.
		/// </exception>
		public PdfPage InsertPage(int index)
		{
			if (index < 0 || index > Count)
				throw new ArgumentOutOfRangeException(nameof(index), index, (string)$"{nameof(index)} must be between 0 and {Count}.");

			var newPage = PdfPage.Create();
			InsertInternal(index, newPage);
			return newPage;
		}

		/// <summary>
		/// Adds a new <see cref="PdfPages">PDF pages</see> set at the end of collection.
		/// </summary>
		/// <returns>
		/// The new <see cref="PdfPages">PDF pages</see>.
		/// </returns>
		public PdfPages AddPages() => InsertPages(Count);

		/// <summary>
		/// Inserts a new <see cref="PdfPages">PDF pages</see> set into the collection at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which to insert the new <see cref="PdfPages">PDF pages</see>.
		/// <A HREF="#Param_index"><PARAM_REF>index</PARAM_REF></A></param>
		/// <returns>
		/// The new <see cref="PdfPages">PDF pages</see>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the collection.
		/// </exception>
		public PdfPages InsertPages(int index)
		{
			if (index < 0 || index > Count)
				throw new ArgumentOutOfRangeException(nameof(index), index, (string)$"{nameof(index)} must be between 0 and {Count}.");

			var newPages = PdfPages.Create();
			InsertInternal(index, newPages);
			return newPages;
		}

		/// <summary>
		/// Gets the item at the specified index.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the item to get.
		/// </param>
		/// <returns>
		/// The item at the specified index.
		/// </returns>
		private protected override PdfPageObject GetAtInternal(int index)
		{
			var basicObject = ArrayValue[index];

			// Array entries that resolve to dictionaries are wrapped through the page-object
			// factory, which yields either a page or a pages set.
			if (basicObject.IsDictionary())
			{
				return CreateItemInternal(basicObject);
			}

			return base.GetAtInternal(index);
		}

		/// <summary>
		/// Adds a clone of the specified <see cref="PdfPageObject">PDF page object</see> at the end of collection.<br/>
		/// Fields and annotations can only be cloned to page other than the originating page.
		/// </summary>
		/// <param name="source">
		/// The source <see cref="PdfPageObject">PDF page object</see>.
		/// </param>
		/// <returns>
		/// The clone of the source <see cref="PdfPageObject">PDF page object</see>.
		/// </returns>
		/// <exception cref="InvalidOperationException">
		/// This <see cref="PdfPageObject">PDF page object</see> is not owned by any <see cref="PdfDocument">PDF document</see>.
		/// <br/>-or-<br/>
		/// <paramref name="source"/> is not owned by any <see cref="PdfDocument">PDF document</see>.
		/// </exception>
		public PdfPageObject AddClone(PdfPageObject source) => InsertClone(Count, source);

		/// <summary>
		/// Inserts a clone of the specified <see cref="PdfPageObject">PDF page object</see> into the collection at the specified index.<br/>
		/// Fields and annotations can only be cloned to page other than the originating page.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which to insert the <see cref="PdfPageObject">PDF page object</see> clone.
		/// <A HREF="#Param_index"><PARAM_REF>index</PARAM_REF></A></param>
		/// <param name="source">
		/// The source <see cref="PdfPageObject">PDF page object</see>.
		/// </param>
		/// <returns>
		/// The clone of the source <see cref="PdfPageObject">PDF page object</see>.
		/// </returns>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="index"/> is not a valid index in the collection.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// This <see cref="PdfPageObject">PDF page object</see> is not owned by any <see cref="PdfDocument">PDF document</see>.
		/// <br/>-or-<br/>
		/// <paramref name="source"/> is not owned by any <see cref="PdfDocument">PDF document</see>.
		/// </exception>
		public PdfPageObject InsertClone(int index, PdfPageObject source)
		{
			ArgumentHelpers.ThrowIfNull(source, nameof(source));

			var sourceDocument = source.PdfDocument;
			var destinationDocument = owner.PdfDocument;
			if (sourceDocument == null)
				throw new InvalidOperationException(PdfResources.SourcePageObjectAbbsenceException);
			if (destinationDocument == null)
				throw new InvalidOperationException(PdfResources.DestinationPageObjectAbbsenceException);

			// Incremental-update state is copied across first so that the clone is built against a
			// destination whose cloning setup is ready.
			destinationDocument.TryCloneIncrementalUpdatesFrom(sourceDocument);

			var clone = source.CreateClone();

			if (source.Subtype == PdfPageSubtype.Page)
			{
				// If the source page's object id is a free slot in the destination's reference
				// table, that slot is reused for the clone's dictionary.
				var indirectObject = destinationDocument.referenceTable?.TryGetObject(source.DictionaryValue.Id);
				if (indirectObject != null && IndirectObjectHelper.IsFree(indirectObject))
				{
					indirectObject.Value = clone.DictionaryValue;
				}
			}

			// The clone is inserted before its values are copied, so it has a parent and a
			// document when the values are copied in. Page cloning relies on that owning document.
			InsertInternal(index, clone);
			clone.CloneDictionaryValues(source);
			return clone;
		}

		/// <summary>
		/// Creates an item for the specified basic object.
		/// </summary>
		/// <param name="basicObject">
		/// The basic object.
		/// </param>
		/// <returns>
		/// The item created.
		/// </returns>
		private protected override PdfPageObject CreateItemInternal(PdfBasicObject basicObject) =>
			PdfPageObject.Create((PdfDictionary)basicObject);

		/// <summary>
		/// Returns the item basic value for the specified item.
		/// </summary>
		/// <param name="item">
		/// The item.
		/// </param>
		/// <returns>
		/// The item basic value.
		/// </returns>
		private protected override PdfBasicObject GetItemBasicObjectInternal(PdfPageObject item) => item?.DictionaryValue;

		/// <summary>
		/// Inserts an item to this collection at the specified index.
		/// Overridden in order to update parent <see cref="PdfPages">PDF pages</see> count of <see cref="PdfPage">PDF pages</see>.
		/// </summary>
		/// <param name="index">
		/// The zero-based index at which item should be inserted.
		/// </param>
		/// <param name="item">
		/// The item.
		/// </param>
		private protected override void InsertInternal(int index, PdfPageObject item)
		{
			ArgumentHelpers.ThrowIfNull(item, nameof(item));
			// A page object may belong to only one pages set; it must be detached or removed
			// before it is inserted again.
			if (item.Parent != null)
				throw new ArgumentException($"{item.GetType()} must not be a member of any {nameof(PdfPages)}.", nameof(item));

			base.InsertInternal(index, item);
			// The parent is set before the ancestor counts change, so that ChangeMultipleCount
			// walks upward from this owner.
			UpdateParentCountInternal(item);
			owner.ChangeMultipleCount(item.PageCount);
		}

		private protected override void SetAtInternal(int index, PdfPageObject item)
		{
			ArgumentHelpers.ThrowIfNull(item, nameof(item));
			if (item.Parent != null)
				throw new ArgumentException($"{item.GetType()} must not be a member of any {nameof(PdfPages)}.", nameof(item));

			var oldItem = this[index];
			// The net difference is applied once: the count of the removed item is subtracted and
			// the count of the new item added. For example, replacing a 5-page set with a single
			// page changes the counts by -4.
			var countDiff = -oldItem.PageCount;
			FreeResourcesInternal(oldItem);

			base.SetAtInternal(index, item);
			UpdateParentCountInternal(item);

			countDiff += item.PageCount;
			owner.ChangeMultipleCount(countDiff);
		}

		private protected override void RemoveAtInternal(int index)
		{
			var item = this[index];
			// The page count is read before the item is freed, because freeing clears its parent.
			var count = -item.PageCount;
			FreeResourcesInternal(item);

			base.RemoveAtInternal(index);
			owner.ChangeMultipleCount(count);
		}

		private protected override bool ContainsItemInternal(PdfPageObject item) => item != null && item.Parent == owner;

		private protected override int IndexOfItemInternal(PdfPageObject item) =>
			item != null && item.Parent == owner ? base.IndexOfItemInternal(item) : -1;

		private void UpdateParentCountInternal(PdfPageObject source)
		{
			source.UpdateParent(owner);

			if (source is PdfPage page)
			{
				// A page gets its defaults, and its form fields are registered with the document,
				// which the page reaches through the parent assigned just above.
				page.EnsureDefaults();

				// Register fields.
				var fieldCollection = page.PdfDocument.Form.Fields;
				foreach (var annotation in page.Annotations)
				{
					if (annotation is PdfField field)
						fieldCollection.RegisterInternal(field, field.Name);
				}
			}
		}

		private void FreeResourcesInternal(PdfPageObject item)
		{
			if (item is PdfPage page)
			{
				var fieldCollection = page.PdfDocument.Form.Fields;
				foreach (var annotation in page.Annotations)
				{
					// Only fields that still have an owner are unregistered.
					if (annotation is PdfField field && field.GetOwner() != null)
						fieldCollection.UnregisterInternal(field);
				}
			}

			item.FreeResources();
			item.UpdateParent(null);
		}

		#endregion
	}
}
