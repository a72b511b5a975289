/*
 * Helpers used while building document content: querying parsed field instructions, cutting an
 * argument out of instruction text, merging runs as inlines are appended, and making sure a
 * document has a section to write into. The argument helpers all build on TryGetFieldArgument.
 * GetOrAddLastSection falls back to SetDefaultPageMargins only when no current story sets up the
 * new section.
 */
namespace GemBox.Document
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class DocumentExtensions6
    {
        public static string FindFirstGeneralValue(this List<FieldInstruction> localIds)
        {
            // Takes the first instruction whose kind is Primary or General and returns its cycm
            // value.
            return localIds.Find(element => element.cyck() == FieldKind.Primary || element.cyck() == FieldKind.General).cycm();
        }

        public static List<FieldInstruction> ToInstructionList(this Field field)
        {
            return new List<FieldInstruction>(FieldInstruction.cyce(field.GetInstructionText()));
        }

        public static TValue TryGetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            TValue result;
            // A null key returns default without calling TryGetValue, the same as a missing key.
            return key == null || !dict.TryGetValue(key, out result) ? default : result;
        }

        public static bool ContainsFieldNamed(this List<FieldInstruction> localeIds, string symbol)
        {
            string symbol_ = symbol;
            // Matches only FieldSpecific instructions, comparing cycl with ordinal string
            // equality.
            return localeIds.Any(element => element.cyck() == FieldKind.FieldSpecific && element.cycl() == symbol_);
        }

        public static string RemoveMarkers(this string text)
        {
            return text.Replace(ResourceStrings.GetString(-1865220374), string.Empty);
        }

        public static bool HasAllOutlineLevels(this ListLevelFormatCollection value)
        {
            // True only when every level has a style with a paragraph format whose outline level
            // is not BodyText. A null level fails, and an empty collection passes.
            return value.All(level =>
                level?.AssociatedParagraphStyle?.ParagraphFormat != null &&
                level.AssociatedParagraphStyle.ParagraphFormat.OutlineLevel != OutlineLevel.BodyText);
        }

        public static void Touch(this string text)
        {
        }

        public static void AppendText(this IList<Inline> collection, string text, DocumentModel document)
        {
            var run = collection.LastOrDefault() as Run;
            // Appends to the last run only when its format's cjju is the very same object as
            // document.cjzt().bxxe(); an equal but separate object starts a new run.
            if (run is not null && ReferenceEquals(run.CharacterFormat.cjju(), document.cjzt().bxxe()))
                run.Text += text;
            else
                collection.Add(new Run(document, text));
        }

        public static void AppendInline(this IList<Inline> collection, Inline inline)
        {
            // Merges when both runs have equal cjju formats, or when the new run's cjju is bxxe
            // and the last run's text is non-null and all spaces. For example, last " " plus new
            // "x" leaves one run " x". The new run is kept and the last one dropped.
            if (inline is Run run &&
                    collection.LastOrDefault() is Run lastRun &&
                    (run.CharacterFormat.cjju().Equals(lastRun.CharacterFormat.cjju()) ||
                     (run.CharacterFormat.cjju() == run.Document.cjzt().bxxe() &&
                     (lastRun.Text?.All(c => c == ' ') ?? false))))
            {
                run.Text = lastRun.Text + run.Text;
                collection.Remove(lastRun);
            }

            collection.Add(inline);
        }

        public static bool TryGetFieldArgument(this string instruction, string fieldPart, out string result)
        {
            result = null;

            if (instruction == null)
                return false;

            var fieldPartLong = fieldPart + ResourceStrings.GetString(-1865221118);
            // Searches ordinally for fieldPart plus a resource suffix and uses only the first
            // match. The argument is the text from there to the next ')', which is excluded.
            var fieldPartIndex = instruction.IndexOf(fieldPartLong, StringComparison.Ordinal);

            if (fieldPartIndex == -1)
                return false;

            var splitStartIndex = fieldPartIndex + fieldPartLong.Length;
            var splitEndIndex = instruction.IndexOf(')', splitStartIndex);

            if (splitEndIndex == -1)
                return false;

            result = instruction.Substring(splitStartIndex, splitEndIndex - splitStartIndex);
            return true;
        }

        public static bool TryParseFieldArgument<T>(this string instruction, string fieldPart, Func<string, T> selector, out T result)
        {
            if (!instruction.TryGetFieldArgument(fieldPart, out var result_))
            {
                result = default;
                return false;
            }

            // The selector runs only after the argument is found, and any exception it throws
            // reaches the caller.
            result = selector.Invoke(result_);
            return true;
        }

        public static string[] SplitFieldArguments(this string instruction, string fieldPart, string[] separators)
        {
            // A missing argument gives an empty array, and empty pieces between separators are
            // dropped.
            return instruction.TryGetFieldArgument(fieldPart, out var result) ? result.Split(separators, StringSplitOptions.RemoveEmptyEntries) : Array.Empty<string>();
        }

        public static T[] SplitFieldArgumentsAs<T>(this string instruction, string fieldPart, Func<string, T> selector, string[] separators)
        {
            return instruction.SplitFieldArguments(fieldPart, separators).Select(selector).ToArray();
        }

        public static Section GetOrAddLastSection(this StyleResolver2 builder)
        {
            var sections = builder.bycj().Sections;
            var count = sections.Count;

            // A document that already has sections keeps its last one, so a new section is made
            // only for an empty document.
            if (count > 0)
                return sections[count - 1];

            // Create a new section.
            var section = new Section(builder.bycj());

            // Initialize section setup.
            if (builder.CurrentStory != null)
                builder.CurrentStory.bodw(section);
            else
                SetDefaultPageMargins(section);

            sections.Add(section);
            return section;
        }

        private static void SetDefaultPageMargins(Section section)
        {
            // Default page margins are 2.0 cm.
            var pageMargins = section.PageSetup.PageMargins;
            // 2 cm is about 56.69 points (2 / 2.54 × 72), and the same value also sets the header
            // and footer distances.
            var defaultPageMargin = DocumentConverters.ToPoints(2d, LengthUnit.Centimeter);
            pageMargins.Left = defaultPageMargin;
            pageMargins.Right = defaultPageMargin;
            pageMargins.Top = defaultPageMargin;
            pageMargins.Bottom = defaultPageMargin;
            pageMargins.Header = defaultPageMargin;
            pageMargins.Footer = defaultPageMargin;
        }
    }
}
