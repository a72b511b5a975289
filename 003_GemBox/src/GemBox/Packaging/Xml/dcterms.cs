/*
 * Declares the namespace URI, the prefix and the created and modified names of this vocabulary,
 * and passes the same strings with the type to XExtensions.GetConstStringFields to form All.
 */
using GemBox.Xml;

namespace GemBox.Packaging.Xml
{
	internal static class dcterms
	{
		public const string Namespace = "http://purl.org/dc/terms/";
		public const string Prefix = "dcterms";
		public const string created = "created";
		public const string modified = "modified";

		public static readonly System.Collections.Generic.IEnumerable<string> All = XExtensions.GetConstStringFields(typeof(dcterms), Namespace, Prefix, created, modified);
	}
}
