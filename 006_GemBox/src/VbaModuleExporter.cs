internal static partial class VbaModuleExporter
{
    /// <summary>
    /// Yields capture group 1 from each line of source that the pattern matches. Lines are split on
    /// Environment.NewLine only, so on Windows a text that uses bare "\n" stays one line. Empty
    /// entries are dropped before matching. The iterator is lazy and does nothing until it is
    /// enumerated.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<string> MatchLines(string source, System.Text.RegularExpressions.Regex pattern)
    {
        foreach (string line in source.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            // Matching runs on the trimmed line, so leading indentation and trailing whitespace
            // never reach the pattern.
            System.Text.RegularExpressions.Match match = pattern.Match(line.Trim());
            if (match.Success)
            {
                // If group 1 took no part in the match, Value is an empty string, and that empty
                // string is still yielded rather than skipped.
                yield return match.Groups[1].Value;
            }
        }
    }

    /// <summary>
    /// Opens the root element and writes its namespace attributes first. Then it writes the cxqe
    /// content and the macro descriptors as children before closing the element. WriteNamespaces
    /// runs straight after StartElement so that its attributes belong to the root element.
    /// </summary>
    private static void WriteVbaData(XmlContentWriter writer, GemBox.Document.Vba.VbaProject project)
    {
        writer.StartElement(ResourceStrings.GetString(-1865022450));
        WriteNamespaces(writer);
        cxqe(writer, project);
        WriteMacroDescriptors(writer, project);
        writer.EndElement();
    }

    /// <summary>
    /// Collects, for each module whose Code is non-null, its name and the names MatchLines extracts
    /// from that code. Modules with no matches are dropped. Each remaining name becomes one child
    /// element inside a single container element.
    /// </summary>
    private static void WriteMacroDescriptors(XmlContentWriter writer, GemBox.Document.Vba.VbaProject project)
    {
        // The regex is built once per call and shared by every module.
        System.Text.RegularExpressions.Regex codePattern = new System.Text.RegularExpressions.Regex(ResourceStrings.GetString(-1865022375));
        // ToList runs the lazy MatchLines at once, so the Count filter and the later loop see the
        // same results and no module's code is scanned twice.
        System.Collections.Generic.List<Pair2<string, System.Collections.Generic.List<string>>> modules = System.Linq.Enumerable.ToList<Pair2<string, System.Collections.Generic.List<string>>>(System.Linq.Enumerable.Where<Pair2<string, System.Collections.Generic.List<string>>>(System.Linq.Enumerable.Select<GemBox.Document.Vba.VbaModule, Pair2<string, System.Collections.Generic.List<string>>>(System.Linq.Enumerable.Where<GemBox.Document.Vba.VbaModule>(project.Modules, module => module.Code != null), module => new Pair2<string, System.Collections.Generic.List<string>>(module.Name, System.Linq.Enumerable.ToList<string>(MatchLines(module.Code, codePattern)))), entry => entry.GetSecond().Count > 0));
        // With no matches in any module, the method returns before StartElement, so no empty
        // container element is written.
        if (modules.Count == 0)
        {
            return;
        }

        writer.StartElement(ResourceStrings.GetString(-1865022275));
        foreach (Pair2<string, System.Collections.Generic.List<string>> module in modules)
        {
            foreach (string macroName in module.GetSecond())
            {
                // Joins project name, module name and macro name with the same separator on both
                // joins. For project "P", module "M" and macro "Run", the result is P, separator,
                // M, separator, Run.
                string fullName = $"{project.Name}{ResourceStrings.GetString(-1865223385)}{module.GetFirst()}{ResourceStrings.GetString(-1865223385)}{macroName}";
                writer.StartElement(ResourceStrings.GetString(-1865022290));
                // The upper-cased copy uses the invariant culture, so the result does not change
                // with the thread's current culture.
                writer.WriteAttribute(ResourceStrings.GetString(-1865022320), fullName.ToUpperInvariant());
                // The second attribute keeps the original casing of the same full name.
                writer.WriteAttribute(ResourceStrings.GetString(-1865022324), fullName);
                // These two attributes carry fixed values that are the same for every entry.
                writer.WriteAttribute(ResourceStrings.GetString(-1865022211), ResourceStrings.GetString(-1865220398));
                writer.WriteAttribute(ResourceStrings.GetString(-1865022230), ResourceStrings.GetString(-1865222550));
                writer.EndElement();
            }
        }

        // Closes the container element opened before the loop.
        writer.EndElement();
    }

    /// <summary>
    /// Writes 34 fixed name/value attribute pairs onto whichever element is currently open. Each
    /// name and value is read from ResourceStrings.
    /// </summary>
    private static void WriteNamespaces(XmlContentWriter writer)
    {
        writer.WriteAttribute(ResourceStrings.GetString(-1865022244), ResourceStrings.GetString(-1865003743));
        writer.WriteAttribute(ResourceStrings.GetString(-1865022260), ResourceStrings.GetString(-1864893635));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893570), ResourceStrings.GetString(-1864893586));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893525), ResourceStrings.GetString(-1864893541));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893498), ResourceStrings.GetString(-1864893898));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893837), ResourceStrings.GetString(-1864893853));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893777), ResourceStrings.GetString(-1864893793));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893733), ResourceStrings.GetString(-1864893749));
        writer.WriteAttribute(ResourceStrings.GetString(-1864894089), ResourceStrings.GetString(-1864894105));
        writer.WriteAttribute(ResourceStrings.GetString(-1864894045), ResourceStrings.GetString(-1864894061));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893985), ResourceStrings.GetString(-1864894016));
        writer.WriteAttribute(ResourceStrings.GetString(-1864894450), ResourceStrings.GetString(-1864894339));
        writer.WriteAttribute(ResourceStrings.GetString(-1864894286), ResourceStrings.GetString(-1864894303));
        writer.WriteAttribute(ResourceStrings.GetString(-1864894238), ResourceStrings.GetString(-1865404112));
        writer.WriteAttribute(ResourceStrings.GetString(-1864894252), ResourceStrings.GetString(-1864894268));
        writer.WriteAttribute(ResourceStrings.GetString(-1865010836), ResourceStrings.GetString(-1865399956));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892642), ResourceStrings.GetString(-1864892672));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892593), ResourceStrings.GetString(-1865403692));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892495), ResourceStrings.GetString(-1864892512));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892458), ResourceStrings.GetString(-1865408470));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892473), ResourceStrings.GetString(-1865404152));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892873), ResourceStrings.GetString(-1865396802));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892871), ResourceStrings.GetString(-1864892887));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892818), ResourceStrings.GetString(-1864892834));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892781), ResourceStrings.GetString(-1864892800));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892735), ResourceStrings.GetString(-1864893122));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893057), ResourceStrings.GetString(-1864893073));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893020), ResourceStrings.GetString(-1864893025));
        writer.WriteAttribute(ResourceStrings.GetString(-1864892968), ResourceStrings.GetString(-1864893386));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893323), ResourceStrings.GetString(-1865003354));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893339), ResourceStrings.GetString(-1864893355));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893281), ResourceStrings.GetString(-1865399585));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893297), ResourceStrings.GetString(-1865003459));
        writer.WriteAttribute(ResourceStrings.GetString(-1864893185), ResourceStrings.GetString(-1864893204));
    }

    /// <summary>
    /// Registers two parts on the context, each with a callback that writes that part's stream. The
    /// first is filled by ProjectSerializer.ajge and the second by WriteVbaData. The two calls pass
    /// different final boolean flags.
    /// </summary>
    public static void ExportVbaProject(DocxWriteContext context, GemBox.Document.Vba.VbaProject project)
    {
        // The first part's names come from PackagePartNames.zre. Its stream content is left
        // entirely to ProjectSerializer.ajge.
        context.AddPart(PackagePartNames.zre.nse(), PackagePartNames.zre.nsm(), PackagePartNames.zre.nsc(), stream => ProjectSerializer.ajge(project, stream), true, false);
        // Unlike the first call, this one passes null as the first argument and takes its other
        // names from ResourceStrings.
        context.AddPart(null, ResourceStrings.GetString(-1864995882), ResourceStrings.GetString(-1865394020), stream =>
        {
            // A new XmlContentWriter wraps the stream handed to this callback. The callback
            // captures project, so it writes whatever state project holds when the context runs
            // it.
            XmlContentWriter writer = new XmlContentWriter(stream);
            // The finally block disposes the writer even when WriteVbaData throws.
            try
            {
                WriteVbaData(writer, project);
            }
            finally
            {
                ((System.IDisposable)writer).Dispose();
            }
        }, true, true);
    }
}
