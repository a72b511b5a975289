/*
 * Reads a non-empty string by index; after the last character Current becomes -1 and later
 * ReadNext calls return false without moving Index.
 */
using System;
using External.Html;
namespace External.Html.Internal
{
	internal sealed class StringCharReader : CharReader
	{
		private readonly string text;
		public StringCharReader(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				throw new ArgumentException("Is null or empty", "text");
			}
			this.Current = text[0];
			this.text = text;
		}

		public override bool ReadNext()
		{
			if (this.Current >= 0)
			{
				this.Index++;
				if (this.Index < this.text.Length)
				{
					this.Current = this.text[this.Index];
					return true;
				}
				this.Current = -1;
			}
			return false;
		}
	}
}
