/*
 * Expands document fields into the elements that stand for their results. GetFieldElements is the
 * entry point. Page and section fields and ListNum come back as the Field itself. Every other
 * field goes through GetUpdateMethod to an updater chosen by its type, and that updater yields
 * replacement elements lazily. Most updaters parse the instruction text, compute a string and pass
 * it to UpdateResult, which keeps the current results through UpdateDefault whenever that string
 * is null. Picture fields go through TryGetPicture and CreatePicture, which then use the shape and
 * sizing helpers, and IsPageField and IsTextualField let callers classify a field type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GemBox.Document;
using GemBox.Document.Drawing;
using GemBox.Document.Tables;

static partial class FieldPart
{
    // Numbering.
    public static bool IsPageField(FieldType fieldType)
    {
        // Returns true only for the five page and section numbering types. GetFieldElements relies
        // on this to hand such fields back whole instead of running an updater on them.
        switch (fieldType)
        {
            case FieldType.NumPages:
            case FieldType.PageRef:
            case FieldType.Page:
            case FieldType.Section:
            case FieldType.SectionPages:
                return true;

            default:
                return false;
        }
    }

    // User.
    public static bool IsTextualField(FieldType fieldType)
    {
        // Returns true for date, property, form, formula, symbol, include and other types, most of
        // which have a dedicated case in GetUpdateMethod. DisplayBarcode counts only while
        // BarcodeSupport.IsActivated is true, so the answer for that one type can differ between
        // calls.
        switch (fieldType)
        {
            case FieldType.CreateDate:
            case FieldType.Date:
            case FieldType.PrintDate:
            case FieldType.SaveDate:
            case FieldType.Time:
            case FieldType.Compare:
            case FieldType.DocVariable:
            case FieldType.If:
            case FieldType.MacroButton:
            case FieldType.Author:
            case FieldType.Comments:
            case FieldType.DocProperty:
            case FieldType.FileName:
            case FieldType.Keywords:
            case FieldType.LastSavedBy:
            case FieldType.Subject:
            case FieldType.Title:
            case FieldType.Formula:
            case FieldType.Symbol:
            case FieldType.IncludePicture:
            case FieldType.IncludeText:
            case FieldType.Set:
            case FieldType.RevNum:
            case FieldType.FormCheckBox:
            case FieldType.FormDropDown:
                return true;

            case FieldType.DisplayBarcode:
                return BarcodeSupport.IsActivated;

            default:
                return false;
        }
    }

    // Update.
    public static IEnumerable<Element> GetFieldElements(Field field)
    {
        // Page-dependent fields and ListNum are yielded unchanged as one element, so the caller
        // receives the Field itself rather than computed result elements.
        if (IsPageField(field.FieldType) || field.FieldType == FieldType.ListNum)
        {
            yield return field;
            yield break;
        }

        // Because this method is an iterator, the updater is picked and run only when enumeration
        // starts. Updaters with side effects, such as UpdateSet removing bookmarks, act at that
        // moment and act again each time the sequence is enumerated.
        foreach (var element in GetUpdateMethod(field)(field))
            yield return element;
    }

    /// <summary>
    /// Picks the updater for the field's type. Any type without a case falls back to UpdateDefault,
    /// which only reuses the field's current results.
    /// </summary>
    private static Func<Field, IEnumerable<Element>> GetUpdateMethod(Field field)
    {
        // ReSharper disable once SwitchStatementMissingSomeCases
        switch (field.FieldType)
        {
            case FieldType.Hyperlink:
                return UpdateHyperlink;

            case FieldType.CreateDate:
            case FieldType.Date:
            case FieldType.PrintDate:
            case FieldType.SaveDate:
            case FieldType.Time:
                return UpdateDateTime;

            case FieldType.DocProperty:
                return UpdateDocProperty;

            case FieldType.DocVariable:
                return UpdateDocVariable;

            case FieldType.FormCheckBox:
                return UpdateFormCheckBox;

            case FieldType.FormDropDown:
                return UpdateFormDropDown;

            case FieldType.Symbol:
                // A Symbol field that already has results keeps them. Only an empty one is rebuilt
                // from its instruction by UpdateSymbol.
                return field.ResultElements.Count > 0
                    ? (Func<Field, IEnumerable<Element>>)UpdateDefault
                    : UpdateSymbol;

            case FieldType.FileName:
                return UpdateFileName;

            case FieldType.MacroButton:
                return UpdateMacroButton;

            case FieldType.IncludePicture:
                // Same rule as Symbol: existing results win, and the picture is loaded from disk
                // only when the field has no results yet.
                return field.ResultElements.Count > 0
                    ? (Func<Field, IEnumerable<Element>>)UpdateDefault
                    : UpdatePicture;

            case FieldType.IncludeText:
                return UpdateIncludeText;

            case FieldType.Set:
                return UpdateSet;

            case FieldType.Author:
            case FieldType.Comments:
            case FieldType.Keywords:
            case FieldType.LastSavedBy:
            case FieldType.Subject:
            case FieldType.Title:
                return UpdateBuiltInDocumentProperty;

            case FieldType.If:
                return UpdateIf;

            case FieldType.Compare:
                return UpdateCompare;

            case FieldType.Formula:
                return UpdateFormula;

            case FieldType.DisplayBarcode:
                return UpdateDisplayBarcode;

            case FieldType.RevNum:
                return UpdateRevisionNumber;

            default:
                return UpdateDefault;
        }
    }


    /// <summary>
    /// Yields the field's existing results in order and replaces each nested Field with that
    /// field's own expansion, so nesting at any depth is resolved recursively. A field with no
    /// results yields nothing.
    /// </summary>
    private static IEnumerable<Element> UpdateDefault(Field field)
    {
        foreach (Element element in field.ResultElements)
        {
            if (element.ElementType == ElementType.Field)
            {
                foreach (var e in GetFieldElements((Field)element))
                    yield return e;
            }
            else
                yield return element;
        }
    }

    /// <summary>
    /// Builds one Hyperlink from the instruction's arguments and the h, t and n switches. The
    /// leading run of inline results is wrapped inside it, and all later results follow it
    /// unchanged.
    /// </summary>
    private static IEnumerable<Element> UpdateHyperlink(Field field)
    {
        string text = null;
        bool isBookmarkLink = false;
        string screenTip = null;
        string targetFrame = null;

        foreach (var instruction in FieldInstruction.Parse(field.GetInstructionText()))
        {
            string value = instruction.Value;
            // Values wrapped in single quotes are unwrapped, so 'Intro' becomes Intro.
            if (StringExtensions.StartsWithChar(value, '\'') && StringExtensions.EndsWithChar(value, '\''))
                value = value.Substring(1, value.Length - 2);

            switch (instruction.TagName)
            {
                // The untagged argument is the link target. Doubled backslashes are collapsed to
                // single ones, and the bookmark flag is reset so a later h switch appends to this
                // target.
                case "":
                    text = value.Replace(@"\\", "\\");
                    isBookmarkLink = false;
                    break;

                // An h value after a plain target becomes a fragment, so target a.docx with h
                // value Sec1 gives a.docx#Sec1. With no target yet, or after a bookmark link, the
                // value replaces the text and marks the link as a bookmark link.
                case "h":
                    if (text != null && !isBookmarkLink)
                        text = string.Format(CultureInfo.InvariantCulture, "{0}#{1}", text, value);
                    else
                    {
                        text = value;
                        isBookmarkLink = true;
                    }
                    break;

                case "t":
                    screenTip = value;
                    break;

                case "n":
                    targetFrame = value;
                    break;
            }
        }

        // TakeWhile stops at the first non-inline result, so only the unbroken leading inlines go
        // into the hyperlink. The later Skip uses the same count, which means no result is emitted
        // twice or dropped.
        var inlines = new InlineCollection(field, field.ResultElements.TakeWhile(e => e is Inline).Cast<Inline>().ToList());
        var result = new Hyperlink(field.Document, text, inlines)
        {
            IsBookmarkLink = isBookmarkLink,
            ScreenTip = screenTip,
            TargetFrame = targetFrame,
        };
        // The new hyperlink is given the field's result collection as its parent collection before
        // it is yielded.
        ElementHelper.SetParentCollection(result, field.ResultElements);

        yield return result;

        foreach (var element in field.ResultElements.Skip(inlines.Count))
            yield return element;
    }

    /// <summary>
    /// Formats a date or time for the five date field types. A picture format in the instruction
    /// wins; otherwise defaultFormat is set by type, and it stays null for any other type.
    /// </summary>
    private static IEnumerable<Element> UpdateDateTime(Field field)
    {
        var instructions = FieldFormatter.Parse(field.GetInstructionText());
        string customFormat = instructions.PictureFormat;
        string defaultFormat = null;

        if (String.IsNullOrEmpty(customFormat))
        {
            switch (field.FieldType)
            {
                case FieldType.CreateDate:
                case FieldType.PrintDate:
                case FieldType.SaveDate:
                    defaultFormat = @"d/M/yyyy h:mm am/pm";
                    break;

                case FieldType.Date:
                    defaultFormat = "d/M/yyyy";
                    break;

                case FieldType.Time:
                    defaultFormat = @"h:mm am/pm";
                    break;
            }
        }

        // Creation, print and save dates come from the built-in properties. Date, Time and any
        // other type use the current local clock. A missing or unparsable stored date leaves value
        // null.
        object value;
        switch (field.FieldType)
        {
            case FieldType.CreateDate:
                GetBuiltInDocumentProperty(BuiltInDocumentProperty.DateContentCreated, field, out value);
                break;

            case FieldType.PrintDate:
                GetBuiltInDocumentProperty(BuiltInDocumentProperty.DateLastPrinted, field, out value);
                break;

            case FieldType.SaveDate:
                GetBuiltInDocumentProperty(BuiltInDocumentProperty.DateLastSaved, field, out value);
                break;

            default:
                value = DateTime.Now;
                break;
        }

        // The text is formatted with the field's own language, and the general-format flag from
        // the parsed instructions is handed to UpdateResult.
        string text = FieldFormatter.Format(value, instructions, field.CharacterFormat.Language, defaultFormat);
        return UpdateResult(field, text, instructions.GeneralFormat);
    }

    /// <summary>
    /// Looks up the named property among the custom properties first, then among the built-in ones
    /// by lowercase name. When neither matches, value stays null from the failed TryGetValue.
    /// </summary>
    private static IEnumerable<Element> UpdateDocProperty(Field field)
    {
        var instructions = FieldFormatter.Parse(field.GetInstructionText());
        var culture = field.CharacterFormat.Language;
        string defaultFormat = null;

        string text;
        object value;
        if (field.Document.DocumentProperties.Custom.TryGetValue(instructions.Name, out value))
        {
            // A custom value with no picture format that implements IFormattable gets a default
            // format and is formatted with the current culture instead of the field's language.
            if (String.IsNullOrEmpty(instructions.PictureFormat) && value is IFormattable)
            {
                defaultFormat = value is DateTime ? @"d/M/yyyy" : @"d/M/yyyy h:mm am/pm";
                culture = CultureInfo.CurrentCulture;
            }
        }
        else
        {
            // The name is lowercased before matching, so SaveDate and savedate both resolve to the
            // same built-in property.
            var builtInDocumentProperty = GetBuiltInDocumentProperty(instructions.Name.ToLowerInvariant());

            if (builtInDocumentProperty is BuiltInDocumentProperty propertyValue
                && GetBuiltInDocumentProperty(propertyValue, field, out value)
                && String.IsNullOrEmpty(instructions.PictureFormat) && value is IFormattable
            )
            {
                // The default format is set only when the built-in name is known, its value was
                // read, no picture format was given, and the value is formattable. Otherwise
                // defaultFormat stays null and culture stays the field's language.
                defaultFormat = value is DateTime ? @"d/M/yyyy h:mm am/pm" : @"d/M/yyyy";
                culture = CultureInfo.CurrentCulture;
            }
        }

        text = FieldFormatter.Format(value, instructions, culture, defaultFormat);
        return UpdateResult(field, text, instructions.GeneralFormat);
    }

    /// <summary>
    /// Maps a lowercase property name to the built-in enum and returns null when the name is
    /// unknown. Some names differ from the enum members, for example savedate maps to DateLastSaved
    /// and lastprinted maps to DateLastPrinted.
    /// </summary>
    private static BuiltInDocumentProperty? GetBuiltInDocumentProperty(string fieldName)
    {
        // Return result directly without putting it into the variable to prevent boxing.
        switch (fieldName)
        {
            case "author":
                return BuiltInDocumentProperty.Author;

            case "category":
                return BuiltInDocumentProperty.Category;

            case "comments":
                return BuiltInDocumentProperty.Comments;

            case "company":
                return BuiltInDocumentProperty.Company;

            case "createdate":
                return BuiltInDocumentProperty.DateContentCreated;

            case "hyperlinkbase":
                return BuiltInDocumentProperty.HyperlinkBase;

            case "keywords":
                return BuiltInDocumentProperty.Keywords;

            case "lastprinted":
                return BuiltInDocumentProperty.DateLastPrinted;

            case "lastsavedby":
                return BuiltInDocumentProperty.LastSavedBy;

            case "savedate":
                return BuiltInDocumentProperty.DateLastSaved;

            case "manager":
                return BuiltInDocumentProperty.Manager;

            case "subject":
                return BuiltInDocumentProperty.Subject;

            case "title":
                return BuiltInDocumentProperty.Title;

            default:
                return null;
        }
    }

    /// <summary>
    /// Reads a built-in property as text. The three date properties are parsed with the invariant
    /// culture and treated as UTC when no zone is given, so they come back as a DateTime; every
    /// other property comes back as its raw string.
    /// </summary>
    private static bool GetBuiltInDocumentProperty(BuiltInDocumentProperty name, Field field, out object value)
    {
        if (field.Document.DocumentProperties.BuiltIn.TryGetValue(name, out string text))
        {
            switch (name)
            {
                case BuiltInDocumentProperty.DateContentCreated:
                case BuiltInDocumentProperty.DateLastPrinted:
                case BuiltInDocumentProperty.DateLastSaved:
                    // When a date does not parse, the code breaks out to the shared false return,
                    // so value is null rather than the raw text.
                    if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime dateValue))
                    {
                        value = dateValue;
                        return true;
                    }
                    else
                        break;

                default:
                    value = text;
                    return true;
            }
        }

        value = null;
        return false;
    }

    /// <summary>
    /// The last untagged argument is the variable name, and it is looked up in the document's
    /// variables. An unknown name leaves text null, so UpdateResult keeps the current results.
    /// </summary>
    private static IEnumerable<Element> UpdateDocVariable(Field field)
    {
        string name = null;
        bool general = false;

        foreach (var instruction in FieldInstruction.Parse(field.GetInstructionText()))
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (instruction.InstructionType)
            {
                case FieldKind.None:
                    name = instruction.Value;
                    break;

                case FieldKind.General:
                    // The general-format flag is set only when a general switch's value is itself
                    // the literal token, compared without regard to case.
                    if (String.Equals(instruction.Value, @"\*", StringComparison.OrdinalIgnoreCase))
                        general = true;
                    break;
            }
        }

        field.Document.Variables.TryGetValue(name, out string text);
        return UpdateResult(field, text, general);
    }

    private static IEnumerable<Element> UpdateBuiltInDocumentProperty(Field field)
    {
        // The type name is lowercased and used as the key, so FieldType.LastSavedBy becomes
        // lastsavedby. Each of the six types routed here has a matching case, so Value is never
        // taken from null.
        BuiltInDocumentProperty name = GetBuiltInDocumentProperty(field.FieldType.ToString().ToLowerInvariant()).Value;
        var instructions = FieldFormatter.Parse(field.GetInstructionText());
        string text = null;

        // When the property is absent, text stays null and the existing results are kept.
        if (GetBuiltInDocumentProperty(name, field, out object value))
            text = FieldFormatter.Format(value, instructions, field.CharacterFormat.Language, null);

        return UpdateResult(field, text, field.HasGeneralFormat());
    }

    /// <summary>
    /// Shows a check box as one Wingdings character picked by the checked state, and missing
    /// check-box data counts as unchecked. The format is cloned so the field's own format is
    /// untouched, bold and italic are cleared, and a set box size overrides the font size.
    /// </summary>
    private static IEnumerable<Element> UpdateFormCheckBox(Field field)
    {
        FormCheckBoxData checkBoxData = field.FormData as FormCheckBoxData;
        bool value = checkBoxData?.ValueOrDefault ?? false;

        var characterFormat = field.CharacterFormat.Clone();
        characterFormat.FontName = "Wingdings";
        characterFormat.Bold = characterFormat.Italic = false;
        characterFormat.Size = checkBoxData?.Size ?? characterFormat.Size;

        yield return new Run(field.Document, value ? "\xF0FE" : "\xF0A8")
        {
            CharacterFormat = characterFormat
        };
    }

    private static IEnumerable<Element> UpdateFormDropDown(Field field)
    {
        // Existing text runs are kept. Otherwise the selected value is shown, or five en spaces
        // when nothing is selected. A field without form data yields nothing.
        if (field.ResultElements.OfType<Run>().Any())
            return UpdateDefault(field);
        else if (field.FormData != null)
        {
            string text = field.FormData.ValueOrDefault?.ToString() ?? new string('\u2002', 5);
            var run = new Run(field.Document, text) { CharacterFormat = field.CharacterFormat.Clone() };
            return new ElementList<Element>(run);
        }
        else
            return Enumerable.Empty<Inline>();
    }

    /// <summary>
    /// Builds one character from the instruction. The untagged argument is a decimal code or a
    /// 0x-prefixed hex code, so 0x41 and 65 both give 65; the s switch sets the size and the f
    /// switch sets the font.
    /// </summary>
    private static IEnumerable<Element> UpdateSymbol(Field field)
    {
        int charCode = -1;
        int fontSize = -1;
        string fontName = null;
        bool isCharCode = false;

        foreach (var instruction in FieldInstruction.Parse(field.GetInstructionText()))
        {
            switch (instruction.TagName)
            {
                case "":
                    if (instruction.Value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    {
                        // An unparsable code is forced back to -1, which makes the check below
                        // skip output, so the field then yields no elements.
                        if (!Int32.TryParse(instruction.Value.Substring(2), NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out charCode))
                            charCode = -1;
                    }
                    else if (!Int32.TryParse(instruction.Value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out charCode))
                        charCode = -1;
                    break;

                case @"\s":
                    // An unparsable size becomes -1, and since only positive sizes are applied,
                    // the inherited size is kept.
                    if (!Int32.TryParse(instruction.Value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out fontSize))
                        fontSize = -1;
                    break;

                case @"\f":
                    fontName = instruction.Value;
                    break;

                case @"\*":
                    if (String.Equals(instruction.Value, @"\*", StringComparison.OrdinalIgnoreCase))
                        isCharCode = true;
                    break;
            }
        }

        if (charCode >= 0)
        {
            // isCharCode is passed on to GetCharacterFormat, which decides how the starting format
            // is built.
            var characterFormat = field.GetCharacterFormat(isCharCode);

            if (fontSize > 0)
                characterFormat.Size = fontSize;

            if (!String.IsNullOrEmpty(fontName))
                characterFormat.FontName = fontName;

            // Use the private use area for symbol fonts.
            if (characterFormat.FontName == "Symbol")
                charCode += 0xF000;

            // The cast keeps only the low 16 bits of the code. The new run is attached to the
            // field's result collection before it is yielded.
            var result = new Run(field.Document, new string((char) charCode, 1)) { CharacterFormat = characterFormat };
            ElementHelper.SetParentCollection(result, field.ResultElements);
            yield return result;
        }
    }

    /// <summary>
    /// Produces the document's original load path. With the p switch the whole path is shown;
    /// otherwise only the file name part is shown, so C:\Docs\a.docx gives a.docx.
    /// </summary>
    private static IEnumerable<Element> UpdateFileName(Field field)
    {
        bool general = false;
        bool fileName = false;

        foreach (var instruction in FieldInstruction.Parse(field.GetInstructionText()))
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (instruction.InstructionType)
            {
                case FieldKind.General:
                    if (String.Equals(instruction.Value, @"\*", StringComparison.OrdinalIgnoreCase))
                        general = true;
                    break;

                case FieldKind.FieldSpecific:
                    // \p switch - full pathname.
                    if (instruction.TagName == @"\p")
                        fileName = true;
                    break;
            }
        }

        var path = field.Document.GetOriginalLoadPath();
        // A null path stays null, so when no load path is known UpdateResult keeps the current
        // results.
        var text = path == null || fileName ? path : Path.GetFileName(path);

        return UpdateResult(field, text, general);
    }

    /// <summary>
    /// Shows the text after the first space in the trimmed instruction, so "a b c" gives "b c".
    /// With no space, or a space only at the start, the result is an empty string, which still
    /// replaces the current results.
    /// </summary>
    private static IEnumerable<Element> UpdateMacroButton(Field field)
    {
        var instruction = field.GetInstructionText().Trim();
        int separatorIndex = instruction.IndexOf(' ');
        string text = separatorIndex > 0 ? instruction.Substring(separatorIndex + 1) : String.Empty;
        return UpdateResult(field, text, field.HasGeneralFormat());
    }

    private static IEnumerable<Element> UpdateIf(Field field)
    {
        // IF and COMPARE share one expander, which builds the whole result by itself.
        return ComparisonFieldExpander.GetFieldElements(field);
    }

    private static IEnumerable<Element> UpdateCompare(Field field)
    {
        return ComparisonFieldExpander.GetFieldElements(field);
    }

    /// <summary>
    /// Splits the instruction at the first picture switch. Rewriting the numeric switch to the date
    /// switch first lets one search handle both, so A1*2 \# "0.00" gives the expression A1*2 and
    /// the format 0.00. Without a switch the whole instruction is the expression and the format is
    /// G.
    /// </summary>
    private static IEnumerable<Element> UpdateFormula(Field field)
    {
        string defaultFormat;
        string instruction = field.GetInstructionText();
        instruction = instruction.Replace(@"\#", @"\@");
        string expression = instruction;
        defaultFormat = @"G";

        int formatEndIndex = instruction.IndexOf(@"\@", StringComparison.Ordinal);
        if (formatEndIndex >= 0)
        {
            expression = instruction.Substring(0, formatEndIndex).Trim();
            defaultFormat = instruction.Substring(formatEndIndex + 2).Trim();
            if (StringExtensions.StartsWithChar(defaultFormat, '"') && StringExtensions.EndsWithChar(defaultFormat, '"'))
                defaultFormat = defaultFormat.Substring(1, defaultFormat.Length - 2);
        }

        // The nearest enclosing table cell, or null outside a table, is set as the parser's
        // context before evaluation.
        var table = field.GetParentElements(ElementType.TableCell).FirstOrDefault() as TableCell;
        var parser = new DocumentHandle2(field.Document);
        parser.SetContext(table);

        bool hasValue;
        object value;
        // The calculator's culture is swapped to the field's language only for parsing and
        // evaluation, and finally restores it even when the expression throws.
        var currentCulture = parser.Calculator.Culture;
        try
        {
            parser.Calculator.Culture = field.CharacterFormat.Language;
            // A null from Parse or from Evaluate leaves hasValue false. Any exception also clears
            // hasValue, so both cases end in the empty return below, which removes the field's
            // result.
            double? result = parser.Calculator.Parse("=" + expression, parser)?.Evaluate(parser);

            hasValue = result.HasValue;
            // The number is formatted first with the switch format and the field's language, and
            // that string is then passed through FieldFormatter with the field's own formatter
            // settings.
            value = result.GetValueOrDefault().ToString(defaultFormat, field.CharacterFormat.Language);
        }
        catch { hasValue = false; value = "#"; }
        finally
        {
            parser.Calculator.Culture = currentCulture;
        }

        var characterFormat = field.GetCharacterFormat();
        string templateString = hasValue
            ? FieldFormatter.Format(value, field.GetFieldFormatter(), characterFormat.Language, null)
            : null;
        if (templateString == null)
            return Array.Empty<Inline>();

        return Run.CreateRepresentative(field.Document, templateString, characterFormat, field.ResultElements)
            .Select(o => (Element)o);
    }

    /// <summary>
    /// Rebuilds the bookmark named by the key around runs made from the argument text. An empty
    /// key, or an instruction that does not parse, keeps the current results unchanged.
    /// </summary>
    private static IEnumerable<Element> UpdateSet(Field field)
    {
        var instruction = FieldSpec.Parse(field.GetInstructionText());
        if (String.IsNullOrEmpty(instruction?.GetKey()))
            return field.ResultElements;

        // Any existing start and end marks with that name are removed from their parents first, so
        // the new pair is the only one with this name.
        var bookmark = field.Document.Bookmarks[instruction.GetKey()];

        if (bookmark?.Start != null)
            ElementHelper.RemoveFromParent(bookmark.Start);
        if (bookmark?.End != null)
            ElementHelper.RemoveFromParent(bookmark.End);

        var elements = new List<Element> { new BookmarkStart(field.Parent.Document, instruction.GetKey()) };
        // The runs are created with neither a character format nor existing results passed in.
        elements.AddRange(Run.CreateRepresentative(field.Document, instruction.GetArgument(), null, null).Select(o => (Element)o));
        elements.Add(new BookmarkEnd(field.Parent.Document, instruction.GetKey()));
        return elements;
    }

    /// <summary>
    /// Builds a DisplayBarcode field whose instruction is BARCODE, then the given value, then every
    /// parsed part of the original instruction except the first, each written back by ToString. A
    /// null value returns null, so no field is made.
    /// </summary>
    public static Field CreateBarcodeField(Field field, string value)
    {
        if (value == null)
            return null;

        var instructions = FieldInstruction.Parse(field.GetInstructionText()).Skip(1);
        string newInstruction = String.Concat("BARCODE ", value, " ", String.Join(" ", instructions.Select(i => i.ToString()).ToArray()));
        return new Field(field.Document, FieldType.DisplayBarcode, newInstruction, Array.Empty<Element>());
    }

    private static IEnumerable<Element> UpdatePicture(Field field)
    {
        // Resolves the file against the mail-merge picture base path; the resolved location itself
        // is discarded.
        var picture = TryGetPicture(field, field.Document.MailMerge.PictureBasePath, out _);
        if (picture != null)
            yield return picture;
    }

    /// <summary>
    /// The first untagged argument names the picture file. If it is empty, or no file exists at the
    /// path built with basePath, the first existing Picture result is cloned and returned instead,
    /// or null when there is none.
    /// </summary>
    public static Picture TryGetPicture(Field field, string basePath, out string pictureLocation)
    {
        pictureLocation = FieldInstruction.Parse(field.GetInstructionText()).FirstOrDefault(i => i.InstructionType == FieldKind.None)?.Value;

        if (String.IsNullOrEmpty(pictureLocation) || !File.Exists(ContentTypeMapper.CreatePath(pictureLocation, basePath)))
        {
            var shape = (Picture)field.ResultElements.FirstOrDefault(e => e.ElementType == ElementType.Picture);
            // Return a clone so that it is not removed if the original picture is in a deleted revision.
            return shape?.Clone();
        }

        return CreatePicture(field, pictureLocation, basePath, false);
    }

    /// <summary>
    /// resultValue may be a file name, a Stream or a byte array. Anything else, or an empty name,
    /// returns null before any switch is read. The d, w and h switches are then collected to
    /// control loading and sizing.
    /// </summary>
    public static Picture CreatePicture(Field field, object resultValue, string basePath, bool clone)
    {
        ConvertIncludePictureInput(resultValue, out string file, out Stream stream);

        if (String.IsNullOrEmpty(file) && stream == null)
            return null;

        bool removeBinaryImage = false;
        bool hasPortraitDimension = false;
        bool hasLandscapeDimension = false;

        foreach (var instruction in FieldInstruction.Parse(field.GetInstructionText()))
        {
            if (instruction.InstructionType == FieldKind.FieldSpecific)
            {
                switch (instruction.TagName)
                {
                    case @"\d":
                        removeBinaryImage = true;
                        break;

                    case @"\w":
                        hasPortraitDimension = true;
                        break;

                    case @"\h":
                        hasLandscapeDimension = true;
                        break;
                }
            }
        }

        var shape = GetSingleResultElementNotInPageFooterOrHeader(field.ResultElements);
        // Resizing happens when a w or h switch is present or when there is no result shape to
        // take a size from; otherwise that shape's size is reused as it is.
        bool resize = hasPortraitDimension | hasLandscapeDimension || shape == null;
        var resultPicture = PictureLoader.CreateContentWithSize(stream, file, removeBinaryImage, basePath, resize, false, null);
        {
            var picture = new PictureBrush(new PictureContent(resultPicture.Item1));
            // With both a shape and a switch, the loaded size is fitted to the shape. With no
            // shape, the loaded size is used directly.
            Size size = resize
                ? shape != null ? GetOriginalImageSize(resultPicture.Item2, shape.Layout.Size, hasPortraitDimension, hasLandscapeDimension) : resultPicture.Item2
                : shape.Layout.Size;
            var result = CreateResultPictureFromFieldResult(shape, field.Document, picture, size, clone);

            return result;
        }
    }

    /// <summary>
    /// Returns the first Picture result, otherwise the first Shape or TextBox, otherwise null.
    /// </summary>
    private static Shape GetSingleResultElementNotInPageFooterOrHeader(ElementCollection elements)
    {
        var shape = (Shape)elements.Cast<Element>().FirstOrDefault(e => e.ElementType == ElementType.Picture);

        if (shape == null)
            shape = (Shape)elements.Cast<Element>().FirstOrDefault(e => e.ElementType == ElementType.Shape || e.ElementType == ElementType.TextBox);

        return shape;
    }

    /// <summary>
    /// For string, Stream or byte[] input, exactly one of file and stream ends up set. A byte array
    /// is wrapped in a new MemoryStream, and any other type leaves both null.
    /// </summary>
    private static void ConvertIncludePictureInput(object value, out string file, out Stream stream)
    {
        file = value as string;
        if (file == null)
        {
            stream = value as Stream;
            if (stream == null)
            {
                var data = value as byte[];
                if (data != null)
                    stream = new MemoryStream(data);
            }
        }
        else
            stream = null;
    }


    /// <summary>
    /// With both flags, the image is scaled by the smaller of the two ratios so it fits inside the
    /// shape with its aspect kept: a 200x100 image in a 100x100 shape gives scaleX 0.5 and scaleY
    /// 1, so 100x50. With only one flag, that side comes from the shape and the other follows the
    /// image ratio. With neither, the shape size is returned.
    /// </summary>
    private static Size GetOriginalImageSize(Size pictureSize, Size shapeSize, bool hasPortraitDimension, bool hasLandscapeDimension)
    {
        if (hasPortraitDimension && hasLandscapeDimension)
        {
            double scaleX = shapeSize.Width / pictureSize.Width, scaleY = shapeSize.Height / pictureSize.Height;

            if (scaleX < scaleY)
                return new Size(shapeSize.Width, pictureSize.Height * scaleX);
            else if (scaleY < scaleX)
                return new Size(pictureSize.Width * scaleY, shapeSize.Height);
            else
                return shapeSize;
        }
        else if (hasPortraitDimension)
            return new Size(pictureSize.Width * (shapeSize.Height / pictureSize.Height), shapeSize.Height);
        else if (hasLandscapeDimension)
            return new Size(shapeSize.Width, pictureSize.Height * (shapeSize.Width / pictureSize.Width));
        else
            return shapeSize;
    }

    /// <summary>
    /// An existing Picture result is cloned and given the new brush and size. Any other shape lends
    /// its layout, shape type, adjust values, fill and outline to a new Picture. With no shape, a
    /// plain picture of the given size is made.
    /// </summary>
    private static Picture CreateResultPictureFromFieldResult(Shape shape, DocumentModel document, PictureBrush picture, Size size, bool clone)
    {
        Picture result = null;

        if (shape is Picture shapePicture)
        {
            result = shapePicture.Clone();
            result.Brush = picture;
            result.Layout.Size = size;
            // Rotation is cleared on a cloned picture when clone is false, and it is copied from a
            // non-picture shape only when clone is true.
            if (!clone)
                result.SetRotation(null);
        }
        else if (shape != null)
        {
            Shape parent = shape;
            result = new Picture(document, picture, parent.Layout.Clone(), parent.ShapeType);
            result.SetAdjustValues(new Dictionary<string, double>(parent.AdjustValues));
            result.SetFill(parent.Fill.CreateClone());
            result.SetOutline(parent.Outline.Clone());
            result.Layout.Size = size;
            if (clone)
                result.SetRotation(parent.GetRotation());
        }
        else
            result = new Picture(document, picture, size);

        return result;
    }

    /// <summary>
    /// Loads the document named by the first argument. The second argument, when untagged, names a
    /// bookmark whose content is copied; otherwise everything from the first content position to
    /// the end is copied. Any load failure returns no elements.
    /// </summary>
    private static IEnumerable<Element> UpdateIncludeText(Field field)
    {
        var instructions = new List<FieldInstruction>(FieldInstruction.Parse(field.GetInstructionText()));

        // Get source document to read.
        string fileName = instructions.First().Value;

        // Get text bookmark to read from source document.
        string bookmark = null;
        if (instructions.Count > 1 && instructions[1].InstructionType == FieldKind.None)
            bookmark = instructions[1].Value;

        // if update field is false, nested calls do not need to be updated.
        bool updateField = true;
        // The switch that turns off updating of nested fields is searched for only after the first
        // two parts.
        foreach (var instruction in instructions.Skip(2))
        {
            if (instruction.InstructionType == FieldKind.FieldSpecific && instruction.TagName == @"\!")
                updateField = false;
        }

        List<Element> resultElements;
        DocumentModel document;
        try
        {
            // Read source document.
            document = DocumentModel.Load(fileName);
        }
        catch (Exception)
        {
            return Array.Empty<Element>();
        }

        ContentRange fromContent;
        if (bookmark != null)
        {
            var bookmarkContent = document.Bookmarks[bookmark]?.GetContent(true);
            if (bookmarkContent == null)
                fromContent = new Run(field.Document, @"The bookmark ""{bookmarkName}"" could not be found.").Content;
            else
                fromContent = bookmarkContent;
        }
        else
            fromContent = new ContentRange(GetFirstContentPosition(document), document.Content.End);

        // The chosen content is cloned out of the loaded document. The clones are imported into
        // this field's document only at the end.
        resultElements = fromContent.Clone(document, out _).ToList();

        if (updateField)
        {
            // Gathers the top-level fields and every field nested at any depth, then updates each
            // one before import.
            var fields = resultElements.Where(e => e is Field).Concat(resultElements.SelectMany(e => e.GetChildElements(true, ElementType.Field))).Cast<Field>();
            foreach (var field2 in fields)
                field2.Update();
        }

        return resultElements.Select(e => field.Document.Import(e, true));
    }

    /// <summary>
    /// Finds where copying starts by descending from the document start to the first section, its
    /// first block and, for a paragraph, its first inline. It stops at the deepest level that
    /// exists.
    /// </summary>
    private static ContentPosition GetFirstContentPosition(DocumentModel document)
    {
        var position = document.Content.Start;

        if (document.Sections.Count == 0)
            return position;

        var section = document.Sections[0];
        position = section.Content.Start;

        if (section.Blocks.Count == 0)
            return position;

        var block = section.Blocks[0];
        position = block.Content.Start;

        return block is Paragraph paragraph && paragraph.Inlines.Count > 0
            ? paragraph.Inlines[0].Content.Start
            : position;
    }

    /// <summary>
    /// This is the shared last step of most updaters. A null result keeps the current results
    /// through UpdateDefault; otherwise the text becomes runs using the field's character format,
    /// with the existing results passed along.
    /// </summary>
    private static IEnumerable<Element> UpdateResult(Field field, string result, bool hasGeneralFormat)
    {
        if (result == null)
            return UpdateDefault(field);

        return Run.CreateRepresentative(field.Document, result, field.GetCharacterFormat(hasGeneralFormat), field.ResultElements)
            .Select(o => (Element)o);
    }

    private static IEnumerable<Element> UpdateRevisionNumber(Field field)
    {
        // The revision number defaults to 1 when the property is missing or empty.
        int revisionNumber = field.Document.DocumentProperties.BuiltIn.TryGetValue(BuiltInDocumentProperty.RevisionNumber, out string value) && value.Length > 0
            ? int.Parse(value)
            : 1;

        string format = String.Empty;
        bool generalFormat = false;
        // A literal general switch sets the general-format flag. Any other general value becomes
        // the number format, the last one wins, and Arabic is passed as the fallback style.
        foreach (var instruction in FieldInstruction.Parse(field.GetInstructionText()).Where(i => i.InstructionType == FieldKind.General))
        {
            if (instruction.Value.Equals(@"\*", StringComparison.OrdinalIgnoreCase))
                generalFormat = true;
            else
                format = instruction.Value;
        }

        var text = NumberFormatter.FormatNumber(revisionNumber, format, @"Arabic");
        return UpdateResult(field, text, generalFormat);
    }
}
