/*
 * Presents an attribute as a struct over an ip reader: Name wraps the reader in hu, and values are
 * read through its bhd call.
 */
using System.Diagnostics;
using System.Xml;

namespace GemBox.Xml
{
	internal struct XAttribute
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ip reader;

		internal XAttribute(ip reader)
		{
			this.reader = reader;
		}

		public hu Name
		{
			get
			{
				return new hu(this.reader);
			}
		}

		public string Value
		{
			get
			{
				return this.GetValue<string>();
			}
		}

		public T GetValue<T>()
		{
			return this.reader.bhd<T>(false);
		}
	}
}
