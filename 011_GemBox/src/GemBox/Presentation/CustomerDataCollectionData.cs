/*
 * Holds the custom XML parts of a customer-data list together with an untyped tag object, and
 * counts as empty only when both are absent.
 */
using System.Collections.Generic;

namespace GemBox.Presentation
{
	internal sealed class CustomerDataCollectionData : List<CustomXmlPart>, ITaggedList
	{
		public CustomerDataCollectionData() : base()
		{
		}

		public CustomerDataCollectionData(IEnumerable<CustomXmlPart> collection) : base(collection)
		{
		}


		public static readonly System.Action<CustomerDataCollectionData, object> TagsSet;

		public object Tags { get; set; }

		/// <summary>
		/// A list with no parts but with tags set is still not empty.
		/// </summary>
		public bool IsEmpty => this.Tags == null && this.Count == 0;
	}
}
