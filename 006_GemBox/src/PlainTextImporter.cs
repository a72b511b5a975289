/*
 * Reads plain text from a TextReader into one new section appended to the document, making one
 * paragraph per line. Within a line, tab, form feed, \x000E and vertical tab become tab, page
 * break, column break and line break special characters, and the text between them becomes runs.
 * Lines are read lazily while blocks are added.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal static class PlainTextImporter
{
    private static readonly char[] SpecialChars = new char[] {
        '\t',
        '\f',
        '\x000E',
        '\v'};
    public static void ImportText(System.IO.TextReader reader, GemBox.Document.DocumentModel document)
    {
        var section = new GemBox.Document.Section(document);
        document.Sections.Add(section);
        foreach (GemBox.Document.Block block in ReadParagraphs(reader, document))
            section.Blocks.Add(block);
    }
    private static System.Collections.Generic.IEnumerable<GemBox.Document.Block> ReadParagraphs(System.IO.TextReader reader, GemBox.Document.DocumentModel document)
    {
        string line;
        // ReadLine splits on \r, \n and \r\n, so an empty line still yields an empty paragraph.
        while ((line = reader.ReadLine()) != null)
        {
            var paragraph = new GemBox.Document.Paragraph(document);
            foreach (GemBox.Document.Inline inline in SplitInlines(line, document))
                paragraph.Inlines.Add(inline);
            yield return paragraph;
        }
    }
    private static System.Collections.Generic.IEnumerable<GemBox.Document.Inline> SplitInlines(string text, GemBox.Document.DocumentModel document)
    {
        // An empty string skips the loop and yields nothing. A special character at the end sets
        // start to Length, which ends the loop without an empty run.
        for (int start = 0; start != text.Length;)
        {
            int index = text.IndexOfAny(PlainTextImporter.SpecialChars, start);
            if (index == -1)
            {
                yield return new GemBox.Document.Run(document, start == 0 ? text : text.Substring(start, text.Length - start));
                yield break;
            }
            // Adjacent special characters produce no empty run between them. For example, "a\t\tb"
            // yields Run "a", Tab, Tab, Run "b".
            if (index != start)
            {
                yield return new GemBox.Document.Run(document, text.Substring(start, index - start));
            }
            switch (text[index])
            {
                case '\t':
                    yield return new GemBox.Document.SpecialCharacter(document, GemBox.Document.SpecialCharacterType.Tab);
                    break;
                case '\f':
                    yield return new GemBox.Document.SpecialCharacter(document, GemBox.Document.SpecialCharacterType.PageBreak);
                    break;
                case '\x000E':
                    yield return new GemBox.Document.SpecialCharacter(document, GemBox.Document.SpecialCharacterType.ColumnBreak);
                    break;
                case '\v':
                    yield return new GemBox.Document.SpecialCharacter(document, GemBox.Document.SpecialCharacterType.LineBreak);
                    break;
            }
            start = index + 1;
        }
    }
}
