/*
 * Parses an HTML fragment and flattens it into a Drawing.TextBox of paragraphs made of text runs.
 * Traversal is recursive. An element whose computed display is block starts a new paragraph, and
 * any other element passes its own style down to its text children. currentParagraph is the open
 * paragraph shared by all calls. It is added to the text box only when the next block begins or
 * when Read finishes, so text after a block closes keeps appending to that block's paragraph.
 */
using System;
using System.Linq;

namespace GemBox.Spreadsheet.Html
{
	internal class HtmlTextBoxReader
	{
		GemBox.Spreadsheet.Drawing.TextBox textBox;
		GemBox.Spreadsheet.Drawing.TextParagraph currentParagraph;

		private HtmlTextBoxReader()
		{
			textBox = new GemBox.Spreadsheet.Drawing.TextBox();
		}

		public static Drawing.TextBox ReadTextBox(string html)
		{
			GemBox.Html.HtmlDocument doc = GemBox.Html.HtmlDocument.Parse(html, null, "print");
			return new HtmlTextBoxReader().Read(doc);
		}

		Drawing.TextBox Read(GemBox.Html.HtmlDocument doc)
		{
			GemBox.Html.Style.HtmlElementStyle bodyStyle = doc.Body.GetStyle();
     
			ReadNodes(doc.Body, bodyStyle);
			
			// Flushes the last open paragraph, which no later block would add.
			if (currentParagraph != null)
			{
				textBox.Paragraphs.Add(currentParagraph);
            }
			
			return textBox;
			
		}
		
		void ReadElement(GemBox.Html.HtmlElement node)
        {
			GemBox.Html.Style.HtmlElementStyle style = node.GetStyle();

			if (style["display"] == "block")
            {
				ReadBlock(node, style);
            }
            else
            {
				ReadNodes(node, style);
			}
		}

		void ReadBlock(GemBox.Html.HtmlElement block, GemBox.Html.Style.HtmlElementStyle style)
        {
			// An open paragraph with no elements is dropped rather than added empty.
			if (currentParagraph != null && currentParagraph.Elements.Count > 0)
            {
				textBox.Paragraphs.Add(currentParagraph);	
            }
			
			currentParagraph = new Drawing.TextParagraph();
			HtmlReaderStyleUtility.UpdateTextParagraphFormat(currentParagraph.Format, style);
			
			ReadNodes(block, style);
		}
		
		void ReadNodes(GemBox.Html.HtmlElement element, GemBox.Html.Style.HtmlElementStyle style)
		{
			if (element.Nodes == null) return;
			
			foreach (GemBox.Html.HtmlNode node in element.Nodes)
			{
				switch(node.NodeType)
				{
					case GemBox.Html.HtmlNodeType.Element:
						ReadElement((GemBox.Html.HtmlElement)node);
						break;
					case GemBox.Html.HtmlNodeType.Text:
						ReadText(((GemBox.Html.HtmlText)node).Text, style);
						break;
				}
			}
		}
		
		void ReadText(string text, GemBox.Html.Style.HtmlElementStyle style)
		{
			// Whitespace-only text, such as indentation between tags, yields no run. Line breaks
			// are removed from the rest, e.g. "a\r\nb" becomes "ab".
			if (string.IsNullOrEmpty(text) || text.All(ch => char.IsWhiteSpace(ch))) return;
			
			// Text before any block opens an implicit paragraph with default paragraph format.
			if (currentParagraph == null)
            {
				currentParagraph = new Drawing.TextParagraph();	
            }
			
			var run = new Drawing.TextRun(text.Replace("\n", "").Replace("\r", ""));
			HtmlReaderStyleUtility.UpdateTextFormat(run.Format, style);
			
			currentParagraph.Elements.Add(run);
		}
	}
}
