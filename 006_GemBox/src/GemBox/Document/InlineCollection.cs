using System;
using System.Collections.Generic;

namespace GemBox.Document
{
	/// <summary>
	/// Represents an ordered, inline collection.
	/// </summary>
	/// <seealso cref="ElementCollection{T}"/>
	/// <seealso cref="ParagraphInlineCollection"/>
	public class InlineCollection : ElementCollection<Inline>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InlineCollection"/> class.
		/// </summary>
		/// <param name="owner">The element that owns the collection.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="owner"/> is a type that does not allow an inline element to be its child.
		/// </exception>
		internal InlineCollection(Element owner) : base(owner, null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="InlineCollection"/> class.
		/// </summary>
		/// <param name="owner">The element that owns the collection.</param>
		/// <param name="items">The elements whose items are copied to this collection.
		/// <c>null</c> reference (<c>Nothing</c> in Visual Basic) creates an empty collection.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">
		/// <paramref name="owner"/> is a type that does not allow an inline element to be its child.
		/// </exception>
		internal InlineCollection(Element owner, IList<Inline> items) : base(owner, items) { }

		/// <summary>
		/// Wraps the untyped collection in a view over the same items, so the inline collection is
		/// not built from a separate copy of them.
		/// </summary>
		internal InlineCollection(Element owner, ElementCollection items)
			: base(owner, new InlineCollectionView(ElementHelper.AsList(items), true)) { }

		/// <summary>
		/// Checks whether particular item is valid for assigning.
		/// </summary>
		/// <param name="item">The item to be checked for validity.</param>
		/// <param name="paramName">Name of the parameter that is being validated.</param>
		/// <param name="index">Index at which item is to be added.</param>
		/// <param name="isSet">Specifies if the collection should allow setting of an existing item
		/// or should throw en exception.</param>
		protected override void VerifyItem(Inline item, string paramName, int index, bool isSet)
		{
			// Base checks run first, so the note check below only sees items that already passed
			// them.
			base.VerifyItem(item, paramName, index, isSet);

			// Notes may not nest. The check is refused when the owner is a note or sits inside
			// one, and the item is a note or contains one. Ancestors and descendants are both
			// searched, so a note wrapped in another inline is caught too, and so is an inline
			// added under a note's child.
			if ((GetOwner().ElementType == ElementType.Note || ElementHelper.HasAncestor(GetOwner(), ElementType.Note))
				&& (item.ElementType == ElementType.Note || ElementHelper.HasDescendant(item, ElementType.Note)))
				throw new InvalidOperationException(MessageFormatter.FormatMessage5(
					item.ElementType, GetOwner().ElementType));
		}
	}
}
