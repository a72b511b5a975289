using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of custom slide shows.
	/// </summary>
	public sealed class CustomSlideShowCollection : Collection<CustomSlideShow>
	{
		/// <summary>
		/// The owning document is kept so that InsertNew can create shows bound to it.
		/// </summary>
		private readonly PresentationDocument presentationDocument;

		internal CustomSlideShowCollection(PresentationDocument presentationDocument)
		{
			this.presentationDocument = presentationDocument;
		}

		internal PresentationDocument GetDocument() => this.presentationDocument;


		/// <summary>
		/// Gets first custom slide show with a given name or <see langword="null"/> if there isn't any custom slide show with a given name.
		/// </summary>
		/// <param name="name">The name of a custom slide show to get the custom slide show for.</param>
		public CustomSlideShow this[string name] => this.FirstOrDefault(x => x.Name == name);


		#region ICollection<CustomSlideShow> implementation

		/// <summary>
		/// An item counts as owned only when its owner is this collection. A null item, or one
		/// owned by another collection, gives false.
		/// </summary>
		private protected override bool IsOwnedItem(CustomSlideShow item)
		{
			return item?.GetOwner() == this;
		}

		/// <summary>
		/// Items owned elsewhere return -1 at once, without searching the list.
		/// </summary>
		private protected override int IndexOfOwnedItem(CustomSlideShow item)
		{
			if (!this.IsOwnedItem(item))
				return -1;

			return base.IndexOfOwnedItem(item);
		}
		#endregion

		#region Collection<T> implementation

		/// <summary>
		/// An insert is rejected when the value is null, already has an owner, has an empty name,
		/// or has a name another show already uses.
		/// </summary>
		private protected override void ValidateInsert(int index, CustomSlideShow value, bool ignoreSelfDuringValidation)
		{
			ArgumentGuard.IfNullArgument(value, nameof(value));

			// The value should not have an owner.
			if (value.GetOwner() != null)
				throw new ArgumentException(Throw.MsgExistingOwner, nameof(value));

			// The value should not have an empty name.
			if (string.IsNullOrEmpty(value.Name))
				throw new ArgumentException(Throw.MsgValueNameEmpty, $"{nameof(value)}.{nameof(CustomSlideShow.Name)}");

			// If there is another slide show with the same name.
			var other = this[value.Name];
			// A name clash is allowed only when self is ignored and the clashing show sits at the
			// target index. That happens when the indexer replaces a show with one of the same
			// name.
			if (other != null && (!ignoreSelfDuringValidation || !(this.IndexOf(this[value.Name]) == index)))
				throw new ArgumentException(Throw.MsgValueNameAlreadyExists, $"{nameof(value)}.{nameof(CustomSlideShow.Name)}");
		}

		/// <summary>
		/// Setting the owner makes the show fail the owner check if it is inserted again.
		/// </summary>
		private protected override void SetOwnerOfItem(int index, CustomSlideShow item)
		{
			item.SetOwner(this);
		}

		/// <summary>
		/// Clearing the owner lets the removed show be inserted again.
		/// </summary>
		private protected override void ClearOwner(int index)
		{
			this[index].SetOwner(null);
		}
		#endregion

		/// <summary>
		/// Adds a new slide show to the collection with the specified name.
		/// </summary>
		/// <param name="name">The name of the new slide show.</param>
		/// <returns>The slide show.</returns>
		public CustomSlideShow AddNew(string name)
		{
			return this.InsertNew(this.Count, name);
		}

		/// <summary>
		/// Inserts a new slide show into the collection at a given index with the specified name.
		/// </summary>
		/// <param name="index">The index of the new slide show.</param>
		/// <param name="name">The name of the new slide show.</param>
		/// <returns>The slide show.</returns>
		public CustomSlideShow InsertNew(int index, string name)
		{
			// Insert validates the new show, so an empty or duplicate name throws and the created
			// show is not added.
			var result = new CustomSlideShow(this.GetDocument(), name);
			this.Insert(index, result);
			return result;
		}


		#region IList<CustomSlideShow> implementation

		/// <inheritdoc/>
		public new int Count => base.Count;

		/// <inheritdoc/>
		public new CustomSlideShow this[int index] { get => base[index]; set => base[index] = value; }

		/// <inheritdoc/>
		public new void Insert(int index, CustomSlideShow item) => base.Insert(index, item);

		/// <inheritdoc/>
		public new void Add(CustomSlideShow item) => base.Add(item);

		/// <inheritdoc/>
		public new void RemoveAt(int index) => base.RemoveAt(index);
		#endregion

		#region ICollection<CustomSlideShow> implementation

		/// <inheritdoc/>
		public new bool Contains(CustomSlideShow item) => base.Contains(item);

		/// <inheritdoc/>
		public new int IndexOf(CustomSlideShow item) => base.IndexOf(item);

		/// <inheritdoc/>
		public new bool Remove(CustomSlideShow item) => base.Remove(item);

		/// <inheritdoc/>
		public new void Clear() => base.Clear();
		#endregion

		#region IEnumerable<CustomSlideShow> implementation

		/// <inheritdoc/>
		public new IEnumerator<CustomSlideShow> GetEnumerator() => base.GetEnumerator();
		#endregion

		#region Collection<T> implementation

		/// <summary>
		/// A taken name is replaced with one that GetUniqueString reports as free. Empty names are
		/// left as they are.
		/// </summary>
		internal override void EnsureUniqueName(int index, CustomSlideShow item)
		{
			// Update the name if one already exists.
			if (!string.IsNullOrEmpty(item.Name) && this[item.Name] != null)
				item.Name = CloneContext.GetUniqueString(item.Name, name => this[name] != null);

			base.EnsureUniqueName(index, item);
		}
		#endregion
	}
}
