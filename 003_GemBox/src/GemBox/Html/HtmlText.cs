/*
 * Holds a text node's content in a mutable buffer that is HTML-decoded once, at construction.
 * Append and Prepend later add strings exactly as given, without decoding them.
 */
using System;
using System.Diagnostics;
using GemBox.Html.Internal;
using GemBox.Html.Text;
using GemBox.Spreadsheet.Internal;
using System.Text;

namespace GemBox.Html
{
	[DebuggerDisplay("{" + nameof(Text) + ", nq}")]
	internal sealed class HtmlText : HtmlNode
	{
		#region Constructors (1)

		public HtmlText(string text)
        {
			// Rejecting null or empty input guarantees that every text node starts with content.
			if (string.IsNullOrEmpty(text))
				throw new ArgumentException("Argument cannot be null or empty.", nameof(text));

			this.text = new StringBuilder(HtmlUtility.HtmlDecode(text));
		}

		#endregion

		#region Properties (2)

		public override HtmlNodeType NodeType => HtmlNodeType.Text;
		public string Text => this.text.ToString();

		#endregion

		#region Methods (2)

		public void Append(string str) => this.text.Append(str);
		public void Prepend(string str) => this.text.Insert(0, str);

        #endregion

        #region Fields (1)

        private readonly StringBuilder text;

        #endregion
    }
}
