/*
 * Turns an HTML string into a text box by walking the parsed body tree depth first. A new builder
 * per call tracks the paragraph currently being filled. Elements whose style property matches a
 * given label start a new paragraph. Text nodes become formatted runs in the current paragraph,
 * and the last open paragraph is added after the walk ends.
 */
using System.Linq;
using GemBox.Spreadsheet.Drawing;

internal sealed class TextBoxBuilder
{
    private TextBox textBox;
    private TextParagraph paragraph;

    private TextBoxBuilder()
    {
        textBox = new TextBox();
    }

    public static TextBox Create(string html)
    {
        HtmlDocument document = HtmlDocument.Parse(html, null, StringTable.GetLabel(-535503548));
        return new TextBoxBuilder().Build(document);
    }

    private TextBox Build(HtmlDocument document)
    {
        FontFamilyInfo style = document.GetBody().GetStyle();
        ProcessChildren(document.GetBody(), style);
        // StartParagraph only adds the previous paragraph, so the last one is added here,
        // including one opened by AddText before any paragraph element appeared.
        if (paragraph != null)
            textBox.Paragraphs.Add(paragraph);

        return textBox;
    }

    private void ProcessElement(HtmlElement element)
    {
        FontFamilyInfo style = element.GetStyle();
        // Matching elements open a paragraph with their own style. All other elements just pass
        // their style down to their children.
        if (style[StringTable.GetLabel(-535794599)] == StringTable.GetLabel(-535591488))
        {
            StartParagraph(element, style);
            return;
        }

        ProcessChildren(element, style);
    }

    private void StartParagraph(HtmlElement element, FontFamilyInfo style)
    {
        // A current paragraph with no elements is dropped instead of being added when a new one
        // starts.
        if (paragraph != null && paragraph.Elements.Count > 0)
            textBox.Paragraphs.Add(paragraph);

        paragraph = new TextParagraph();
        StyleImporter.ApplyParagraphFormat(paragraph.Format, style);
        ProcessChildren(element, style);
    }

    private void ProcessChildren(HtmlElement element, FontFamilyInfo style)
    {
        if (element.GetChildren() == null)
            return;

        foreach (ContentPart part in element.GetChildren())
        {
            switch (part.ContentKind())
            {
                case ContentType.Element:
                    ProcessElement((HtmlElement)part);
                    break;
                case ContentType.Text:
                    // Text takes the style of the element that directly contains it.
                    AddText(((StringAccumulator)part).GetText(), style);
                    break;
            }
        }
    }

    private void AddText(string text, FontFamilyInfo style)
    {
        // Empty or whitespace-only text adds no run and opens no paragraph.
        if (string.IsNullOrEmpty(text) || text.All(char.IsWhiteSpace))
            return;

        if (paragraph == null)
            paragraph = new TextParagraph();

        // Two label strings are removed from the text before it becomes a run.
        TextRun run = new TextRun(text.Replace(StringTable.GetLabel(-535622479), string.Empty).Replace(StringTable.GetLabel(-535377850), string.Empty));
        StyleImporter.ApplyTextFormat(run.Format, style);
        paragraph.Elements.Add(run);
    }
}
