/*
 * Declares the namespace URI and prefix of this vocabulary and gathers them through
 * XExtensions.GetConstStringFields into the All sequence.
 */
using GemBox.Xml;

namespace GemBox.Packaging.Xml
{
	internal static class dcmitype
	{
		public const string Namespace = "http://purl.org/dc/dcmitype/";
		public const string Prefix = "dcmitype";

		public static readonly System.Collections.Generic.IEnumerable<string> All = XExtensions.GetConstStringFields(typeof(dcmitype), Namespace, Prefix);
	}
}
