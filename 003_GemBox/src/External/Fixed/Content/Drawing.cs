/*
 * Base drawing node that tracks its parent and builds a readable string: the drawing type, then
 * whatever a subclass appends, then any text in quotes.
 */
using System.Diagnostics;
using System.Text;

namespace External.Fixed.Content
{
	[DebuggerDisplay("{ToString(),nq}")]
	abstract class Drawing
	{
		Drawing parent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public abstract DrawingType DrawingType { get; }

		internal Drawing()
		{
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Drawing Parent
		{
			get { return this.parent; }
		}

		void SetParentCore(Drawing parent)
		{
			this.parent = parent;
		}

		internal void SetParent(Drawing parent)
		{
			this.SetParentCore(parent);
		}

		protected virtual void ToString(StringBuilder stringBuilder)
		{
		}

		public virtual string ToText()
		{
			return string.Empty;
		}

		public sealed override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();

			stringBuilder.Append(this.DrawingType).Append(' ');
			this.ToString(stringBuilder);

			// A space goes before the quoted text only if none is already there, and a trailing
			// space is trimmed afterwards, so a bare drawing prints as just its type.
			string text = this.ToText();
			if (!string.IsNullOrEmpty(text))
			{
				if (stringBuilder[stringBuilder.Length - 1] != ' ')
					stringBuilder.Append(' ');

				stringBuilder.Append('"');
				stringBuilder.Append(text);
				stringBuilder.Append('"');
			}

			if (stringBuilder[stringBuilder.Length - 1] == ' ')
				--stringBuilder.Length;

			return stringBuilder.ToString();
		}
	}
}
