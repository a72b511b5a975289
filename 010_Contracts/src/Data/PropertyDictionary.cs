/*
 * Generic Dictionary subclass whose only constructor fills it with the entries of another
 * dictionary.
 */
using System.Xml.Serialization;

namespace Contracts.Data
{
	public class PropertyDictionary<T1, T2> : System.Collections.Generic.Dictionary<T1, T2>
	{
		/// <summary>
		/// The base Dictionary copy constructor throws ArgumentNullException when dictionary is
		/// null.
		/// </summary>
		public PropertyDictionary( System.Collections.Generic.IDictionary<T1, T2> dictionary ) : base( dictionary )
		{
		}
	}
}
