using System;
using System.Collections;
using System.Collections.Generic;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of <see cref="PresentationDocument.CustomXmlParts"/> that contain <see cref="CustomXmlPart.Data"/> bound to the document.
	/// </summary>
	public sealed class CustomerDataCollection : IEnumerable<CustomXmlPart>
	{
		/// <summary>
		/// All state lives on the host. This class only forwards to the host's customer data.
		/// </summary>
		private readonly CustomerDataHost owner;

		internal CustomerDataCollection(CustomerDataHost owner)
		{
			this.owner = owner;
		}

		internal object GetTags()
		{
			return this.GetData()?.Tags;
		}

		internal void SetTags(object value)
		{
			this.SetDataProperty(CustomerDataCollectionData.TagsSet, value);
		}

		/// <summary>
		/// The data is created on first use, so even reading Count or enumerating stores an empty
		/// data object on the owner.
		/// </summary>
		internal CustomerDataCollectionData GetData()
		{
			if (this.owner.GetCustomerData() == null)
				this.owner.SetCustomerData(new CustomerDataCollectionData());

			return this.owner.GetCustomerData();
		}

		/// <summary>
		/// Property changes go through the owner rather than straight to the data object.
		/// </summary>
		private void SetDataProperty(Action<CustomerDataCollectionData, object> setter, object value)
		{
			this.owner.SetCustomerDataProperty(setter, value);
		}


		#region ICollection implementation

		/// <summary>
		/// Gets the number of bindable <see cref="CustomXmlPart"/> instances contained in this collection.
		/// </summary>
		public int Count => this.GetData().Count;

		/// <summary>
		/// Adds a bindable <see cref="CustomXmlPart"/> to this collection.
		/// </summary>
		/// <param name="item">The object to add.</param>
		public void Add(CustomXmlPart item) => this.GetData().Add(item);

		/// <summary>
		/// Gets a value indicating whether the collection contains a specific bindable <see cref="CustomXmlPart"/>.
		/// </summary>
		/// <param name="item">The object to locate.</param>
		public bool Contains(CustomXmlPart item) => this.GetData().Contains(item);

		/// <summary>
		/// Removes a bindable <see cref="CustomXmlPart"/> from the collection.
		/// </summary>
		/// <param name="item">The object to remove.</param>
		/// <returns><b>true</b> if item was successfully removed from the collection; otherwise, <b>false</b>.</returns>
		public bool Remove(CustomXmlPart item) => this.GetData().Remove(item);

		/// <summary>
		/// Removes all bindable <see cref="CustomXmlPart"/> instances from the collection.
		/// </summary>
		public void Clear() => this.GetData().Clear();
		#endregion

		#region IEnumerable<CustomXmlPart> implementation

		/// <inheritdoc/>
		public IEnumerator<CustomXmlPart> GetEnumerator() => this.GetData().GetEnumerator();

		/// <summary>
		/// The non-generic enumerator reuses the generic one, so both walk the same list.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
		#endregion
	}
}
