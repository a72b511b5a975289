/*
 * Wraps an XReader for foreach. The constructor builds one XEnumerator with a depth one greater
 * than the reader's, or 0 for the null reader that Empty uses, and each GetEnumerator call returns
 * that stored enumerator.
 */
namespace GemBox.OpenXml.Xml
{
	internal struct XEnumerable : System.Collections.Generic.IEnumerable<XElement>
	{
		private readonly XEnumerator enumerator;

		public static XEnumerable Empty => new XEnumerable(null);

		public XEnumerable(XReader reader)
		{
			this.enumerator = new XEnumerator(reader, reader != null ? reader.Depth + 1 : 0);
		}

		public XEnumerator GetEnumerator()
		{
			return this.enumerator;
		}

		System.Collections.Generic.IEnumerator<XElement> System.Collections.Generic.IEnumerable<XElement>.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
