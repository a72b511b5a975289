using System.Collections.Generic;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of <see cref="CustomXmlPart"/>s.
	/// </summary>
	public class CustomXmlPartCollection : Collection<CustomXmlPart>
	{
		private readonly PresentationDocument presentationDocument;

		/// <summary>
		/// Parts reach the document through their owner collection's GetDocument.
		/// </summary>
		internal CustomXmlPartCollection(PresentationDocument presentationDocument)
		{
			this.presentationDocument = presentationDocument;
		}

		internal PresentationDocument GetDocument() => this.presentationDocument;


		/// <summary>
		/// Creates a new <see cref="CustomXmlPart"/> instance and adds it to this collection.
		/// </summary>
		/// <returns>The new <see cref="CustomXmlPart"/> instance.</returns>
		public CustomXmlPart AddNew()
		{
			// The new part has no owner and empty Data, so it passes ValidateInsert.
			var item = new CustomXmlPart();

			this.Add(item);

			return item;
		}

		/// <summary>
		/// Creates a new <see cref="CustomXmlPart"/> instance with a given <see cref="CustomXmlPart.Data"/> and adds it to this collection.
		/// </summary>
		/// <param name="data">The <see cref="CustomXmlPart.Data"/> of the new <see cref="CustomXmlPart"/> instance.</param>
		/// <returns>The new <see cref="CustomXmlPart"/> instance.</returns>
		public CustomXmlPart AddNew(byte[] data)
		{
			var item = new CustomXmlPart();

			// A null array throws in the Data setter before Add, so nothing is added.
			item.Data = data;
			this.Add(item);

			return item;
		}


		#region IList<CustomXmlPart> implementation

		/// <inheritdoc/>
		public new int Count => base.Count;

		/// <inheritdoc/>
		public new CustomXmlPart this[int index] { get => base[index]; set => base[index] = value; }

		/// <inheritdoc/>
		public new void Insert(int index, CustomXmlPart item) => base.Insert(index, item);

		/// <inheritdoc/>
		public new void Add(CustomXmlPart item) => base.Add(item);

		/// <inheritdoc/>
		public new void RemoveAt(int index) => base.RemoveAt(index);
		#endregion

		#region ICollection<CustomXmlPart> implementation

		/// <inheritdoc/>
		public new bool Contains(CustomXmlPart item) => base.Contains(item);

		/// <inheritdoc/>
		public new int IndexOf(CustomXmlPart item) => base.IndexOf(item);

		/// <inheritdoc/>
		public new bool Remove(CustomXmlPart item) => base.Remove(item);

		/// <inheritdoc/>
		public new void Clear() => base.Clear();
		#endregion

		#region IEnumerable<CustomXmlPart> implementation

		/// <inheritdoc/>
		public new IEnumerator<CustomXmlPart> GetEnumerator() => base.GetEnumerator();
		#endregion

		#region Collection<T> implementation

		/// <summary>
		/// Parts have no name, so there is no uniqueness rule. Only null and a part that already
		/// has an owner are rejected, which keeps a part out of two collections at once.
		/// </summary>
		private protected override void ValidateInsert(int index, CustomXmlPart value, bool ignoreSelfDuringValidation)
		{
			ArgumentGuard.IfNullArgument(value, nameof(value));

			// The value should not have an owner.
			if (value.GetOwnerCollection() != null)
				throw new System.ArgumentException(Throw.MsgExistingOwner, nameof(value));
		}

		private protected override void SetOwnerOfItem(int index, CustomXmlPart item)
		{
			item.SetOwnerCollection(this);
		}

		/// <summary>
		/// Detaching the part lets it be added again.
		/// </summary>
		private protected override void ClearOwner(int index)
		{
			this[index].SetOwnerCollection(null);
		}
		#endregion
	}
}
