/*
 * Reads a StringBuilder by index; past the end Current becomes -1 and ReadNext returns false
 * without advancing further.
 */
using System;
using System.Text;
using External.Html;
namespace External.Html.Internal
{
	internal sealed class StringBuilderCharReader : CharReader
	{
		private readonly StringBuilder builder;
		public StringBuilderCharReader(StringBuilder stringBuilder)
		{
			if (stringBuilder == null)
			{
				throw new ArgumentNullException("stringBuilder");
			}
			// An empty builder fails here through the indexer.
			this.Current = stringBuilder[0];
			this.builder = stringBuilder;
		}
		public override bool ReadNext()
		{
			if (this.Current >= 0)
			{
				this.Index++;
				if (this.Index < this.builder.Length)
				{
					this.Current = this.builder[this.Index];
					return true;
				}
				this.Current = -1;
			}
			return false;
		}
	}
}
