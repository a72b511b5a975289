/*
 * Writes a Drawing.TextBox as HTML: one div holding a p per paragraph, a span with inline CSS per
 * text run, and a br per line break.
 */
using GemBox.OpenXml.Xml;

namespace GemBox.Spreadsheet.Html
{
	internal class HtmlTextBoxWriter
	{
		public static void WriteTextBox(XWriter writer, Drawing.TextBox textBox)
		{
			writer.WriteStartElement("div");
			
			foreach(Drawing.TextParagraph para in textBox.Paragraphs)
			{
				WriteParagraph(writer, para);
			}
			
			writer.WriteEndElement();
		}
		
		static void WriteParagraph(XWriter writer, Drawing.TextParagraph paragraph)
		{
			writer.WriteStartElement("p");
			
			foreach (Drawing.TextElement textElement in paragraph.Elements)
			{
				// Elements that are neither line breaks nor text runs are skipped.
				if (textElement.ElementType == Drawing.TextElementType.LineBreak)
				{
					writer.WriteElement("br");
					continue;
				}
				
				if (textElement.ElementType == Drawing.TextElementType.TextRun)
				{
					WriteRun(writer, (Drawing.TextRun)textElement);
					continue;
				}
			}
			
			writer.WriteEndElement();
		}
		
		static void WriteRun(XWriter writer, Drawing.TextRun run)
		{
			writer.WriteStartElement("span");
			// The inline CSS comes from HtmlStyleUtility's TextFormat overload.
			writer.WriteAttribute("style", HtmlStyleUtility.GetStyleString(run.Format));
			writer.WriteContent(run.Text);
			writer.WriteEndElement();
		}
	}
}
