/*
 * Walks the elements of a ListDefinition and, inside each FormattedText, replaces the text of each
 * TextRun with a normalized form. Text that cviy flags with '.' or ')' loses its last character
 * and gains a prefix from a resource string.
 */
using External.Rendering.DocumentObjectModel;

internal sealed class FormattedTextFixer
{
    public static void NormalizeFieldText(ListDefinition output)
    {
        using (var ge = output.Elements.cckz())
        {
            while (ge.MoveNext())
            {
                if (ge.Current is FormattedText formattedText)
                {
                    using (var ge1 = formattedText.Elements.cckz())
                    {
                        while (ge1.MoveNext())
                        {
                            // Only TextRuns directly inside a FormattedText are rewritten; every
                            // other element kind, at either level, is skipped.
                            if (ge1.Current is TextRun element)
                                element.auca(NormalizeRunText(element.aubz()));
                        }
                    }
                }
            }
        }
    }

    private static string NormalizeRunText(string path)
    {
        // The '.' test runs before the ')' test, so text that passes both gets the first prefix.
        // Length - 1 keeps every character except the last one.
        if (StringExtensions.cviy(path, '.'))
            return ResourceStrings.GetString(-1865223385) + path.Substring(0, path.Length - 1);

        if (StringExtensions.cviy(path, ')'))
            return ResourceStrings.GetString(-1865221118) + path.Substring(0, path.Length - 1);

        // Text that neither check flags comes back unchanged.
        return path;
    }
}
