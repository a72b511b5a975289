using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace GemBox.Document
{
	/// <summary>
	/// Provides a <see cref="List{T}"/>-like type safe collection specialized for working with <see cref="HeaderFooter"/> elements.
	/// </summary>
	/// <remarks>
	/// This collection can't contain duplicate instances.
	/// </remarks>
	public sealed class HeaderFooterCollection : ElementCollection<HeaderFooter>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Dictionary<HeaderFooterType, bool> linkedToPreviousTypes = new Dictionary<HeaderFooterType, bool>();

		#region Constructor

		internal HeaderFooterCollection(Section owner)
			: base(owner, null)
		{
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Uses the owner's position among the document's sections, so it reflects the current
		/// order each time it is called.
		/// </summary>
		internal bool IsFirstSection()
		{
			return Owner.Document.Sections.IndexOf(Owner) == 0;
		}

		internal IEnumerable<Element> EnumerateLinkedElements()
		{
			var previousSection = PreviousSection;
			if (previousSection == null) yield break;

			// Only types explicitly marked as linked are enumerated; types never set default to
			// unlinked.
			foreach (var linkedToPreviousType in linkedToPreviousTypes)
			{
				if (!linkedToPreviousType.Value) continue;

				var headerFooter = previousSection.HeadersFooters[linkedToPreviousType.Key];
				if (headerFooter != null) yield return headerFooter;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal Section PreviousSection
		{
			get
			{
				var sections = Owner.Document.Sections;
				var index = sections.IndexOf(Owner);

				// The first section, index 0, has no previous section.
				return index > 0 ? sections[index - 1] : null;
			}
		}

		#endregion

		#region Public indexers

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>The element at the specified index.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is outside the range of valid indexes for this collection.</exception>
		/// <exception cref="InvalidOperationException">Element with an equal <see cref="HeaderFooter.HeaderFooterType"/> property already exists in this collection.</exception>
		public new HeaderFooter this[int index]
		{
			get
			{
				return base[index];
			}
			set
			{
				base[index] = value;

				// Since we set that header/footer manually!
				SetLinkedToPrevious(value.HeaderFooterType, false);
			}
		}

		/// <summary>
		/// Gets the element with the specified <see cref="HeaderFooterType"/>.
		/// </summary>
		/// <param name="type">The <see cref="HeaderFooterType"/> of the element to get.</param>
		/// <returns>If the specified type is linked to the previous section, the element with that type from the previous section,
		/// or <c>null</c> if there is no previous section or it has no such element;
		/// otherwise the element from this collection, or <c>null</c> if it doesn't exist.</returns>
		public HeaderFooter this[HeaderFooterType type]
		{
			get
			{
				// A linked type never reads this collection, even if it holds an element of that
				// type; the first section has no previous one and yields null.
				if (IsLinkedToPrevious(type))
				{
					return PreviousSection?.HeadersFooters[type];
				}

				foreach (var headerFooter in this)
				{
					if (headerFooter.HeaderFooterType == type) return headerFooter;
				}

				return null;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets the element with the specified <see cref="HeaderFooterType"/>.
		/// </summary>
		/// <param name="type">The <see cref="HeaderFooterType"/> of the element to get.</param>
		/// <returns>An existing element with the specified <see cref="HeaderFooterType"/> if such an element exist, otherwise a new element added to this collection.</returns>
		public HeaderFooter GetOrAdd(HeaderFooterType type)
		{
			// If the type is linked and the previous section has the element, that element is
			// returned and nothing is added here.
			var item = this[type];

			if (item == null)
			{
				// Adding goes through VerifyItem, which unlinks the type, so a type that was
				// linked but found nothing becomes unlinked.
				item = new HeaderFooter(Owner.Document, type);
				Add(item);
			}

			return item;
		}

		/// <summary>
		/// Links or unlinks the element that has the specified type with the element with the same type in the previous section.
		/// </summary>
		/// <param name="type">The element <see cref="HeaderFooterType"/> that will be linked or unlinked.</param>
		/// <param name="value">If <c>true</c>, link element with the specified type with the element with the same type in the previous section,
		/// otherwise unlink.</param>
		/// <exception cref="InvalidOperationException"><paramref name="value"/> is <c>true</c> and the parent section is the first section.</exception>
		public void SetLinkedToPrevious(HeaderFooterType type, bool value)
		{
			// The flag is stored before the first-section check, so a failed link attempt on the
			// first section still leaves the type marked as linked.
			linkedToPreviousTypes[type] = value;

			if (value)
			{
				if (IsFirstSection())
				{
					throw new InvalidOperationException(ResourceStrings.GetString(-1865340198));
				}

				// Linking removes this section's own element of that type, so the linked element
				// from the previous section is shown in its place and its content is discarded.
				var index = ItemHelper.FindIndex(this, a => a.HeaderFooterType == type);

				if (index >= 0)
				{
					RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Indicates whether the element with the specified type is linked with the element with the same type in the previous section.
		/// </summary>
		/// <param name="type">The element <see cref="HeaderFooterType"/> to check.</param>
		/// <returns><c>true</c> if element with the specified type is linked with the element with the same type in the previous section.</returns>
		public bool IsLinkedToPrevious(HeaderFooterType type)
		{
			// Types never passed to SetLinkedToPrevious count as unlinked.
			return linkedToPreviousTypes.ContainsKey(type) && linkedToPreviousTypes[type];
		}

		#endregion

		internal bool IsContentValid(HeaderFooterType type)
		{
			var hf = this[type];
			// A missing element counts as valid.
			return hf == null || !hf.HasDeletedContentChanges();
		}

		#region Protected methods

		/// <exception cref="InvalidOperationException">Element with an equal <see cref="HeaderFooter.HeaderFooterType"/> property already exists in this collection.</exception>
		protected override void VerifyItem(HeaderFooter item, string paramName, int index, bool isSet)
		{
			base.VerifyItem(item, paramName, index, isSet);

			// if it's about to be inserted or set as a custom header/footer then stop linking. 
			SetLinkedToPrevious(item.HeaderFooterType, false);

			// Unlinking first matters: while the type is linked, the indexer reads the previous
			// section, so the duplicate check here would see that section's element instead of
			// this collection's own.
			if (this[item.HeaderFooterType] == null) return;

			// When replacing in place, the existing element at that index may share the type; that
			// alone is not a duplicate.
			if (isSet && index < Count && this[index].HeaderFooterType == item.HeaderFooterType) return;

			throw new InvalidOperationException(ResourceStrings.GetString(-1865340559));
		}

		#endregion
	}
}
