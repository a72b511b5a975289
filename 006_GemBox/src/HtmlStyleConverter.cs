internal static partial class HtmlStyleConverter {
    /// <summary>
    /// Compiled, culture-invariant pattern used only by EnumerateAttributePairs, which reads each
    /// key and value from two named groups of every match. Because the instance is static and
    /// readonly, all callers share it.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex AttributePairRegex = new System.Text.RegularExpressions.Regex(ResourceStrings.GetString(-1865018447), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
    /// <summary>
    /// Attribute keys whose values CollectStyleProperties reports to its callback. The set uses the
    /// default string comparer, so a key must match one of the 14 entries exactly, including case.
    /// </summary>
    private static readonly System.Collections.Generic.HashSet<string> StylePropertyNames = new System.Collections.Generic.HashSet<string>() { ResourceStrings.GetString(-1865018420), ResourceStrings.GetString(-1865018817), ResourceStrings.GetString(-1865018836), ResourceStrings.GetString(-1865018856), ResourceStrings.GetString(-1865018867), ResourceStrings.GetString(-1865005461), ResourceStrings.GetString(-1865018766), ResourceStrings.GetString(-1864994192), ResourceStrings.GetString(-1865005475), ResourceStrings.GetString(-1865018779), ResourceStrings.GetString(-1865012771), ResourceStrings.GetString(-1865018774), ResourceStrings.GetString(-1865018785), ResourceStrings.GetString(-1865018801) };
    /// <summary>
    /// Space and tab only. CreateField uses them both to trim the field code and to split the field
    /// name from its arguments, so other whitespace such as a newline stays part of the text.
    /// </summary>
    private static readonly char[] FieldSeparators = new char[] { ' ', '\t' };
    /// <summary>
    /// Fallback table for ResolveColor: when a theme name is not itself a key of the theme color
    /// dictionary, it is looked up here and the mapped name is tried in the dictionary instead.
    /// Only one alias step is taken; the mapped name is never looked up in this table again.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, string> ThemeColorAliases = new System.Collections.Generic.Dictionary<string, string>() { { ResourceStrings.GetString(-1865018690), ResourceStrings.GetString(-1864992853) }, { ResourceStrings.GetString(-1865018708), ResourceStrings.GetString(-1864992889) }, { ResourceStrings.GetString(-1865018726), ResourceStrings.GetString(-1864992951) }, { ResourceStrings.GetString(-1865018738), ResourceStrings.GetString(-1864992859) }, { ResourceStrings.GetString(-1865018638), ResourceStrings.GetString(-1865003124) }, { ResourceStrings.GetString(-1864991937), ResourceStrings.GetString(-1865003011) }, { ResourceStrings.GetString(-1865018646), ResourceStrings.GetString(-1864992879) }, { ResourceStrings.GetString(-1865018659), ResourceStrings.GetString(-1864992883) }, { ResourceStrings.GetString(-1865193199), ResourceStrings.GetString(-1865003039) }, { ResourceStrings.GetString(-1865018688), ResourceStrings.GetString(-1864992957) }, { ResourceStrings.GetString(-1865019084), ResourceStrings.GetString(-1864992833) } };

    /// <summary>
    /// Traversal callback shared by every caller. Elements with either of the first two names let
    /// the walker descend into their children, elements with the third name are dropped along with
    /// their subtree, and every other element is returned as a whole.
    /// </summary>
    public static readonly System.Func<ElementReader2, TraversalAction> ChildrenWalkFilter = new System.Func<ElementReader2, TraversalAction>((ElementReader2 reader) => {
        string name = reader.GetName();
        if (name == ResourceStrings.GetString(-1864992211) || name == ResourceStrings.GetString(-1864990599)) {
            return TraversalAction.ReturnChildren;
        }
        if (name == ResourceStrings.GetString(-1864990602)) {
            return TraversalAction.Skip;
        }
        return TraversalAction.Return;
    });

    /// <summary>
    /// Gets the paragraph properties from ReadNumberedProperties, which also supplies the number
    /// and style id outputs, and then pushes them onto the given format in one SetProperties call.
    /// </summary>
    public static void ApplyParagraphFormat(ElementReader2 reader, GemBox.Document.ParagraphFormat format, StyleSheetContext context, out System.Nullable<int> number, out string styleId)
    {
        ParagraphProperties properties = ReadNumberedProperties(reader, context, out number, out styleId);
        format.SetProperties(properties);
    }

    /// <summary>
    /// Central reader for a paragraph property element, which every public overload funnels into.
    /// It walks the direct children once, dispatching on element name, and ignores names it does
    /// not know. When a name repeats, the later child overwrites what the earlier one set. Outputs
    /// that no child touches keep the null or false defaults assigned at the top.
    /// </summary>
    private static ParagraphProperties ReadStyleProperties(ElementReader2 reader, System.Func<ElementReader2, bool> sectionHandler, StyleSheetContext context, out string styleId, out System.Nullable<int> firstNumber, out System.Nullable<int> secondNumber, out TextStyle runStyle, out string runStyleId, out bool hasSection, out FloatingTableProperties floatingProperties, out ParagraphReadResult listResult, out CellReadResult runChange)
    {
        // Every out value is assigned before the loop because the language requires it and because
        // callers test these for null to tell whether the element was present.
        styleId = null;
        runStyleId = null;
        firstNumber = null;
        secondNumber = null;
        runStyle = null;
        hasSection = false;
        floatingProperties = null;
        listResult = null;
        runChange = null;
        ParagraphProperties properties = new ParagraphProperties();
        // ReadNext().Items() yields the direct children of the current element. The using block
        // disposes the enumerator even if a child reader throws.
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865404253)) {
                    // Reads the attribute keyed -1865397158. Most elements in this class keep
                    // their single value under that key.
                    styleId = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (name == ResourceStrings.GetString(-1865406246)) {
                    // The alignment text is mapped through DocumentEnumMapper, and the result is
                    // stored whatever it is.
                    properties.SetAlignment(DocumentEnumMapper.ParseHorizontalAlignment(child[ResourceStrings.GetString(-1865397158)]));
                }
                else if (name == ResourceStrings.GetString(-1865405712)) {
                    // ReadIndentation writes straight into the same properties object instead of
                    // returning a value.
                    ReadIndentation(child, properties);
                }
                else if (name == ResourceStrings.GetString(-1865019069)) {
                    // The second argument makes a missing attribute count as true, so an empty
                    // element turns the flag on. The same pattern holds for every boolean branch
                    // below.
                    properties.SetContextualSpacing(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865404500)) {
                    // The section child is handed to the callback only when one was supplied.
                    // Without a handler it is skipped, and hasSection stays false.
                    if (sectionHandler != null) {
                        hasSection = true;
                        sectionHandler(child);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865404483)) {
                    // GetIntAttribute is called without a default here, and the integer is
                    // converted to an outline level by DocumentEnumMapper.
                    properties.SetOutlineLevel(DocumentEnumMapper.IntToOutlineLevel(child.GetIntAttribute(ResourceStrings.GetString(-1865397158))));
                }
                else if (name == ResourceStrings.GetString(-1865399697)) {
                    // ReadSpacing handles both space before and after and the line spacing rule on
                    // this one element.
                    ReadSpacing(child, properties);
                }
                else if (name == ResourceStrings.GetString(-1865406161)) {
                    properties.SetKeepWithNext(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865406089)) {
                    properties.SetKeepTogether(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865406201)) {
                    properties.SetPageBreakBefore(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865406138)) {
                    properties.SetWidowControl(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865405997)) {
                    properties.SetHyphenation(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865401829)) {
                    properties.SetSuppressAutoHyphens(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865405718)) {
                    properties.SetTabs(ReadBorders(child, GemBox.Document.ParagraphFormat.BorderTypes));
                }
                else if (name == ResourceStrings.GetString(-1865405722)) {
                    // ReadNumberingReference resets both numbers to null first. A reference
                    // element with neither child therefore clears values that an earlier reference
                    // element set.
                    ReadNumberingReference(child, out firstNumber, out secondNumber);
                }
                else if (name == ResourceStrings.GetString(-1865404628)) {
                    properties.SetBorders(ReadTabs(child));
                }
                else if (name == ResourceStrings.GetString(-1865404418)) {
                    // With a null context the theme dictionary is null. ResolveColor then skips
                    // theme lookups and uses only the direct color attributes.
                    properties.SetTextDirection(ReadShading(child, context?.GetThemeColors()));
                }
                else if (name == ResourceStrings.GetString(-1865397222)) {
                    // The run properties are read into a fresh TextStyle because no target is
                    // passed. The run style id and any run change record come back through the out
                    // parameters.
                    runStyle = ReadRunProperties(child, context, out runStyleId, out runChange, null);
                }
                else if (name == ResourceStrings.GetString(-1865405810)) {
                    // The element's inner content is taken as raw text and parsed again as a
                    // separate attribute source.
                    string text = child.ReadAllText();
                    using (AttributeSource source = new AttributeSource(text, false)) {
                        source.Initialize();
                        // When that text does not yield floating properties, the raw text is kept
                        // as the paragraph tag, so the content is not lost.
                        if (!TryReadFloatingProperties(new ElementReader2(source), out floatingProperties)) {
                            properties.SetTag(text);
                        }
                    }
                }
                else if (name == ResourceStrings.GetString(-1865018962)) {
                    // Only the element's presence matters here; none of its attributes or children
                    // are read.
                    properties.HasConditionalFormat = true;
                }
                else if (name == ResourceStrings.GetString(-1865018978)) {
                    // The change record gets its identity, author, date and tag from the element's
                    // own attributes through ReadRevisionInfo.
                    AlternateContent listDefinition = new AlternateContent();
                    ReadRevisionInfo(child, listDefinition);
                    properties.SetListDefinition(listDefinition);
                    // listResult is created whenever this element appears, even when no matching
                    // child follows. In that case it carries empty ParagraphProperties from its
                    // constructor.
                    listResult = new ParagraphReadResult();
                    using (SubtreeEnumerator changeChildren = child.ReadNext().Items()) {
                        while (changeChildren.MoveNext()) {
                            ElementReader2 changeChild = changeChildren.Current;
                            if (changeChild.GetName() == ResourceStrings.GetString(-1865405800)) {
                                // The nested read passes a null section handler and discards every
                                // nested output except the style id and the two numbers. The style
                                // id lands in listResult.Text. If several children match, the last
                                // one wins.
                                listResult.Properties = ReadStyleProperties(changeChild, null, context, out listResult.Text, out listResult.firstNumber, out listResult.secondNumber, out _, out _, out _, out _, out _, out _);
                            }
                        }
                    }
                }
                else if (name == ResourceStrings.GetString(-1865406032)) {
                    properties.SetKeepLines(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865406058)) {
                    properties.SetSnapToGrid(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865018945)) {
                    properties.SetAutoSpaceDE(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865406016)) {
                    properties.SetAutoSpaceDN(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865405757)) {
                    properties.SetFlag15(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865406159)) {
                    properties.SetExtraFlags(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
            }
        }

        // The object comes back even when no child matched, and in that case it is empty.
        return properties;
    }

    /// <summary>
    /// Convenience overload that keeps only the style id. Because the section handler is null,
    /// section children are ignored.
    /// </summary>
    public static ParagraphProperties ReadStyleProperties(ElementReader2 reader, StyleSheetContext context, out string styleId)
    {
        return ReadStyleProperties(reader, null, context, out styleId, out _, out _, out _, out _, out _, out _, out _, out _);
    }

    /// <summary>
    /// Shortest overload; it discards the style id as well.
    /// </summary>
    public static ParagraphProperties ReadStyleProperties(ElementReader2 reader, StyleSheetContext context)
    {
        return ReadStyleProperties(reader, context, out _);
    }

    /// <summary>
    /// Overload for callers that need the numbering pair, the floating table properties and the
    /// list change record, but not the run properties.
    /// </summary>
    public static ParagraphProperties ReadStyleProperties(ElementReader2 reader, StyleSheetContext context, out System.Nullable<int> firstNumber, out System.Nullable<int> secondNumber, out FloatingTableProperties floatingProperties, out ParagraphReadResult listResult)
    {
        return ReadStyleProperties(reader, null, context, out _, out firstNumber, out secondNumber, out _, out _, out _, out floatingProperties, out listResult, out _);
    }

    /// <summary>
    /// Reads the paragraph properties, applies them to the format, and returns whether a section
    /// child was passed to sectionHandler. That flag is false whenever sectionHandler is null.
    /// </summary>
    public static bool ApplyStyleAndReadFlag(ElementReader2 reader, GemBox.Document.ParagraphFormat format, System.Func<ElementReader2, bool> sectionHandler, StyleSheetContext context, out string styleId, out System.Nullable<int> firstNumber, out System.Nullable<int> secondNumber, out GemBox.Document.CharacterFormat characterFormat, out string runStyleId, out FloatingTableProperties floatingProperties, out ParagraphReadResult listResult, out CellReadResult runChange)
    {
        TextStyle runStyle;
        bool hasSection;
        ParagraphProperties properties = ReadStyleProperties(reader, sectionHandler, context, out styleId, out firstNumber, out secondNumber, out runStyle, out runStyleId, out hasSection, out floatingProperties, out listResult, out runChange);
        // A CharacterFormat is built only when a run properties child was present; otherwise the
        // caller gets null rather than an empty format.
        characterFormat = runStyle != null ? new GemBox.Document.CharacterFormat(runStyle) : null;
        format.SetProperties(properties);
        return hasSection;
    }

    public static void ApplyStyle(ElementReader2 reader, GemBox.Document.ParagraphFormat format, StyleSheetContext context)
    {
        // Applies the paragraph properties and discards every other output. Because no section
        // handler is passed, section children are ignored.
        ApplyStyleAndReadFlag(reader, format, null, context, out _, out _, out _, out _, out _, out _, out _, out _);
    }

    public static GemBox.Document.CharacterFormat ReadCharacterFormat(ElementReader2 reader, StyleSheetContext context)
    {
        // Wraps the TextStyle built by ReadTextStyle. Unlike ReadCharacterFormatFrom, this path
        // reads attribute-encoded values and not child property elements.
        return new GemBox.Document.CharacterFormat(ReadTextStyle(reader, context));
    }

    /// <summary>
    /// Builds a text style in two passes. The first pass covers the element's own attributes, where
    /// numeric values are in hundredths; the second covers its children, which carry the color and
    /// the fonts.
    /// </summary>
    private static TextStyle ReadTextStyle(ElementReader2 reader, StyleSheetContext context)
    {
        TextStyle style = new TextStyle();
        // Only the last font child is kept, because each branch replaces fonts. When no font child
        // exists, SetFontSet receives null.
        System.Nullable<GemBox.Document.StyleImplementation.FontsData> fonts = null;
        using (AttributeSource.AttributeEnumerator2 attributes = reader.GetAttributes().GetEnumerator()) {
            while (attributes.MoveNext()) {
                System.Collections.Generic.KeyValuePair<string, string> attribute = attributes.Current;
                string key = attribute.Key;
                if (key == "b") {
                    bool value;
                    // The TryParse result is ignored, so whatever boolean the parser left in the
                    // out variable is applied either way. The same holds for the other boolean
                    // keys in this loop.
                    NumberParser2.TryParse<bool>(attribute.Value, out value);
                    style.SetShadow(value);
                }
                else if (key == "i") {
                    bool value;
                    NumberParser2.TryParse<bool>(attribute.Value, out value);
                    style.SetContour(value);
                }
                else if (key == "u") {
                    // Only the underline type is available as an attribute here, so the underline
                    // color argument is null.
                    ApplyUnderline(style, attribute.Value, null);
                }
                else if (key == ResourceStrings.GetString(-1865259453)) {
                    int value;
                    // Integer keys are applied only when parsing succeeds; a malformed value
                    // leaves that property unset. The value is in hundredths, so for example 150
                    // becomes 1.5.
                    if (NumberParser2.TryParse<int>(attribute.Value, out value)) {
                        style.SetKerning(FromHundredths(value));
                    }
                }
                else if (key == ResourceStrings.GetString(-1865397184)) {
                    // Only the language is passed. ApplyLanguage skips the two null extras.
                    ApplyLanguage(style, attribute.Value, null, null);
                }
                else if (key == ResourceStrings.GetString(-1865397064)) {
                    bool value;
                    NumberParser2.TryParse<bool>(attribute.Value, out value);
                    style.SetEmboss(value);
                }
                else if (key == ResourceStrings.GetString(-1865018994)) {
                    int value;
                    if (NumberParser2.TryParse<int>(attribute.Value, out value)) {
                        style.SetSpacing(FromHundredths(value));
                    }
                }
                else if (key == ResourceStrings.GetString(-1865399549)) {
                    bool value;
                    NumberParser2.TryParse<bool>(attribute.Value, out value);
                    style.SetBold(value);
                }
                else if (key == ResourceStrings.GetString(-1865399727)) {
                    int value;
                    if (NumberParser2.TryParse<int>(attribute.Value, out value)) {
                        // Font size is also in hundredths here, so 1100 becomes a size of 11.
                        style.SetFontSize(FromHundredths(value));
                    }
                }
            }
        }

        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865005276)) {
                    // This call dereferences context without a null check, so a color child here
                    // requires a non-null context.
                    style.SetFontColor(ReadColor(child, context.GetThemeColors()));
                }
                else if (name == ResourceStrings.GetString(-1864993728)) {
                    // The same attribute fills all four font slots, tagged with the default
                    // script.
                    fonts = new GemBox.Document.StyleImplementation.FontsData(FontScript.Default, child[ResourceStrings.GetString(-1864993605)], child[ResourceStrings.GetString(-1864993605)], child[ResourceStrings.GetString(-1864993605)], child[ResourceStrings.GetString(-1864993605)]);
                }
                else if (name == ResourceStrings.GetString(-1865397095)) {
                    // Same as the previous branch, but tagged as complex script.
                    fonts = new GemBox.Document.StyleImplementation.FontsData(FontScript.ComplexScript, child[ResourceStrings.GetString(-1864993605)], child[ResourceStrings.GetString(-1864993605)], child[ResourceStrings.GetString(-1864993605)], child[ResourceStrings.GetString(-1864993605)]);
                }
                else if (name == ResourceStrings.GetString(-1865398729)) {
                    // The single-name constructor is used for this element name.
                    fonts = new GemBox.Document.StyleImplementation.FontsData(child[ResourceStrings.GetString(-1864993605)]);
                }
            }
        }

        style.SetFontSet(fonts);
        return style;
    }

    /// <summary>
    /// Returns the color of the first child that ReadColorValue recognises. Unrecognised children
    /// are skipped, and Color.Empty comes back when no child produces a color.
    /// </summary>
    private static GemBox.Document.Color ReadColor(ElementReader2 reader, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors)
    {
        System.Nullable<GemBox.Document.Color> color = null;
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                // A null result from ReadColorValue lets the loop keep looking, and the first
                // non-null color stops it.
                color = ReadColorValue(children.Current, themeColors);
                if (color.HasValue) {
                    break;
                }
            }
        }

        return color ?? GemBox.Document.Color.Empty;
    }

    /// <summary>
    /// Dispatches on one of four color element names and applies that element's own transform
    /// children. Any other name returns null, which is the signal ReadColor uses to continue.
    /// </summary>
    public static System.Nullable<GemBox.Document.Color> ReadColorValue(ElementReader2 reader, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors)
    {
        string name = reader.GetName();
        if (name == ResourceStrings.GetString(-1865008565)) {
            return ReadHexColor(reader);
        }

        if (name == ResourceStrings.GetString(-1865018892)) {
            return ReadPresetColor(reader);
        }

        if (name == ResourceStrings.GetString(-1865018906)) {
            return ReadSchemeColor(reader, themeColors);
        }

        if (name == ResourceStrings.GetString(-1865018922)) {
            return ReadSystemColor(reader);
        }

        return null;
    }

    private static GemBox.Document.Color ReadHexColor(ElementReader2 reader)
    {
        // Hex text is parsed with the second flag false, and then the element's children are
        // applied as transforms.
        GemBox.Document.Color color = DocumentEnumMapper.ParseColor(reader[ResourceStrings.GetString(-1865397158)], false);
        return ApplyColorTransforms(reader.ReadNext(), color);
    }

    private static GemBox.Document.Color ReadPresetColor(ElementReader2 reader)
    {
        // The value attribute is treated as a preset color name and resolved by
        // ValueConverters.GetColor.
        GemBox.Document.Color color = ValueConverters.GetColor(reader[ResourceStrings.GetString(-1865397158)]);
        return ApplyColorTransforms(reader.ReadNext(), color);
    }

    /// <summary>
    /// Looks the scheme name up in the theme dictionary. When there is no dictionary or no entry,
    /// the name is read from ValueConverters.NamedColors instead.
    /// </summary>
    private static GemBox.Document.Color ReadSchemeColor(ElementReader2 reader, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors)
    {
        string name = reader[ResourceStrings.GetString(-1865397158)];
        GemBox.Document.Color color;
        if (themeColors == null || !themeColors.TryGetValue(name, out color)) {
            color = ValueConverters.NamedColors[name];
        }
        else if (color.IsAuto()) {
            if (name == ResourceStrings.GetString(-1864992957)) {
                color = GemBox.Document.Color.Black;
            }
            else if (name == ResourceStrings.GetString(-1864992879)) {
                color = GemBox.Document.Color.White;
            }
        }

        return ApplyColorTransforms(reader.ReadNext(), color);
    }

    /// <summary>
    /// Resolves a system color. One specific value maps straight to black; otherwise the hex text
    /// in a second attribute is used.
    /// </summary>
    private static GemBox.Document.Color ReadSystemColor(ElementReader2 reader)
    {
        GemBox.Document.Color color;
        if (reader[ResourceStrings.GetString(-1865397158)] == ResourceStrings.GetString(-1865018919)) {
            color = GemBox.Document.Color.Black;
        }
        else {
            string lastColor = reader[ResourceStrings.GetString(-1865018936)];
            if (string.IsNullOrEmpty(lastColor)) {
                // With no usable fallback hex the method returns Empty at once, so the transform
                // children of this element are not applied.
                return GemBox.Document.Color.Empty;
            }

            color = DocumentEnumMapper.ParseColor(lastColor, false);
        }

        return ApplyColorTransforms(reader.ReadNext(), color);
    }

    /// <summary>
    /// Applies the transform children in document order, each one working on the result of the
    /// previous one. Unrecognised transform names are ignored.
    /// </summary>
    private static GemBox.Document.Color ApplyColorTransforms(InlineSequence transforms, GemBox.Document.Color color)
    {
        double hue, saturation, luminance;
        using (SubtreeEnumerator children = transforms.Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865005649)) {
                    // The percentage is scaled to a byte and rounded with Math.Round's default
                    // to-even rule. For example, 0.5 gives 127.5, which rounds to 128.
                    color = new GemBox.Document.Color((byte)System.Math.Round(ValueConverters.ParsePercentage(child[ResourceStrings.GetString(-1865397158)]) * 255d), color);
                }
                else if (name == ResourceStrings.GetString(-1865019334)) {
                    // Luminance modulation. The lightness is multiplied by the factor and clamped
                    // to the range 0 to 1, and the previous alpha is reapplied. For example, a
                    // lightness of 0.6 with a factor of 0.75 becomes 0.45.
                    color.ToHsl(out hue, out saturation, out luminance);
                    luminance *= ValueConverters.ParsePercentage(child[ResourceStrings.GetString(-1865397158)]);
                    luminance = System.Math.Max(System.Math.Min(luminance, 1d), 0d);
                    color = new GemBox.Document.Color(color.GetAlpha(), GemBox.Document.Color.FromHsl(hue, saturation, luminance));
                }
                else if (name == ResourceStrings.GetString(-1865019347)) {
                    // Luminance offset. The factor is added to the lightness and clamped to the
                    // range 0 to 1, so 0.9 plus 0.2 becomes 1.0.
                    color.ToHsl(out hue, out saturation, out luminance);
                    luminance += ValueConverters.ParsePercentage(child[ResourceStrings.GetString(-1865397158)]);
                    luminance = System.Math.Max(System.Math.Min(luminance, 1d), 0d);
                    color = new GemBox.Document.Color(color.GetAlpha(), GemBox.Document.Color.FromHsl(hue, saturation, luminance));
                }
                else if (name == ResourceStrings.GetString(-1865019376)) {
                    // Each channel goes from a byte to a unit value, is linearised, scaled by the
                    // factor, and converted back. The three-byte constructor is used here, so the
                    // earlier alpha is not passed along.
                    double factor = ValueConverters.ParsePercentage(child[ResourceStrings.GetString(-1865397158)]);
                    int red = ColorMath.ToByte(ColorMath.FromLinear(ColorMath.ToLinear(ColorMath.ToUnit(color.R)) * factor));
                    int green = ColorMath.ToByte(ColorMath.FromLinear(ColorMath.ToLinear(ColorMath.ToUnit(color.G)) * factor));
                    int blue = ColorMath.ToByte(ColorMath.FromLinear(ColorMath.ToLinear(ColorMath.ToUnit(color.B)) * factor));
                    color = new GemBox.Document.Color((byte)red, (byte)green, (byte)blue);
                }
                else if (name == ResourceStrings.GetString(-1865005733)) {
                    // Each channel is moved toward 255 by 1 minus the percentage, and alpha is
                    // kept. For example, a percentage of 0.25 on a channel of 100 gives 0.75 times
                    // 155 plus 100, which is 216.25. The byte cast truncates that to 216, and a
                    // percentage of 1 leaves the channel unchanged.
                    double factor = 1d - ValueConverters.ParsePercentage(child[ResourceStrings.GetString(-1865397158)]);
                    double red = factor * (255 - color.R) + color.R;
                    double green = factor * (255 - color.G) + color.G;
                    double blue = factor * (255 - color.B) + color.B;
                    color = new GemBox.Document.Color(color.GetAlpha(), new GemBox.Document.Color((byte)red, (byte)green, (byte)blue));
                }
            }
        }

        return color;
    }

    /// <summary>
    /// Reads a run property element into target, or into a new TextStyle when target is null. A
    /// passed target is modified in place, which lets ReadCharacterFormatFrom layer properties over
    /// a base format. Unknown child names are ignored, and a repeated name overwrites the earlier
    /// value.
    /// </summary>
    public static TextStyle ReadRunProperties(ElementReader2 reader, StyleSheetContext context, out string styleId, out CellReadResult runChange, TextStyle target)
    {
        styleId = null;
        runChange = null;
        TextStyle style = target ?? new TextStyle();
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865398465)) {
                    // All four revision kinds take the same path: a Revision2 of that type is
                    // filled from the child's attributes and handed to SetShading. If several
                    // appear, the last one replaces the others.
                    Revision2 revision = new Revision2(GemBox.Document.Tracking.RevisionType.Delete);
                    ReadRevisionInfo(child, revision);
                    style.SetShading(revision);
                }
                else if (name == ResourceStrings.GetString(-1865398491)) {
                    Revision2 revision = new Revision2(GemBox.Document.Tracking.RevisionType.Insert);
                    ReadRevisionInfo(child, revision);
                    style.SetShading(revision);
                }
                else if (name == ResourceStrings.GetString(-1864990555)) {
                    Revision2 revision = new Revision2(GemBox.Document.Tracking.RevisionType.MoveFrom);
                    ReadRevisionInfo(child, revision);
                    style.SetShading(revision);
                }
                else if (name == ResourceStrings.GetString(-1864990585)) {
                    Revision2 revision = new Revision2(GemBox.Document.Tracking.RevisionType.MoveTo);
                    ReadRevisionInfo(child, revision);
                    style.SetShading(revision);
                }
                else if (name == ResourceStrings.GetString(-1865397248)) {
                    // The format change record is stored on the style, and runChange collects the
                    // run properties that the change element holds.
                    FormatChangeRevision revision = new FormatChangeRevision();
                    ReadRevisionInfo(child, revision);
                    style.BorderStyle = revision;
                    runChange = new CellReadResult();
                    using (SubtreeEnumerator changeChildren = child.ReadNext().Items()) {
                        while (changeChildren.MoveNext()) {
                            CellReadResult nestedChange;
                            // Every child is read into a fresh style that replaces
                            // runChange.Style, so only the last child survives. Its style id goes
                            // to runChange.Text, and any deeper change record is dropped.
                            runChange.Style = ReadRunProperties(changeChildren.Current, context, out runChange.Text, out nestedChange, null);
                        }
                    }
                }
                else if (name == ResourceStrings.GetString(-1865397100)) {
                    style.SetAllCaps(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == "b") {
                    style.SetShadow(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865399463)) {
                    // Neither art border styles are allowed nor are nil names kept for a run
                    // border.
                    style.SetBorder(ReadSingleBorder(child, false, false));
                }
                else if (name == ResourceStrings.GetString(-1865397120)) {
                    style.SetItalic(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865397162)) {
                    // ReadRunColor returns Empty when no theme or direct color is found, and the
                    // check keeps such a result from overwriting a color already on the target.
                    GemBox.Document.Color color = ReadRunColor(child, context?.GetThemeColors());
                    if (!color.IsEmpty) {
                        style.SetFontColor(color);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865397149)) {
                    // ReadFonts returns null when every font name is empty, in which case
                    // SetFontSet receives null.
                    style.SetFontSet(ReadFonts(child, context?.GetNameResolver()));
                }
                else if (name == ResourceStrings.GetString(-1865399434)) {
                    style.SetHidden(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865399681)) {
                    // The highlight color is read as a named color, not as hex.
                    style.SetHighlightColor(DocumentEnumMapper.ParseNamedColor(child[ResourceStrings.GetString(-1865397158)]));
                }
                else if (name == ResourceStrings.GetString(-1865404418)) {
                    style.SetTextDirection(ReadShading(child, context?.GetThemeColors()));
                }
                else if (name == "i") {
                    style.SetContour(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865259453)) {
                    // The integer is in half points, so 21 becomes 10.5. Position on the next
                    // branch uses the same halving.
                    style.SetKerning(child.GetIntAttribute(ResourceStrings.GetString(-1865397158)) / 2d);
                }
                else if (name == ResourceStrings.GetString(-1865412552)) {
                    style.SetPosition(child.GetIntAttribute(ResourceStrings.GetString(-1865397158)) / 2d);
                }
                else if (name == "w") {
                    // The parsed percentage is multiplied by 100 and cast to int, and that cast
                    // drops any fraction.
                    style.SetScaling((int)(DocumentEnumMapper.ParsePercentage(child[ResourceStrings.GetString(-1865397158)], 100d) * 100d));
                }
                else if (name == ResourceStrings.GetString(-1865399727)) {
                    double size;
                    // The lambda halves the raw number, so a raw value of 24 becomes 12 points
                    // when that converter is applied. The size is set only when conversion
                    // succeeds.
                    if (DocumentEnumMapper.TryConvertLength(child[ResourceStrings.GetString(-1865397158)], value => value / 2d, GemBox.Document.LengthUnit.Point, out size)) {
                        style.SetFontSize(size);
                    }
                    else {
                        // The exception created on this path is not thrown, so an unconvertible
                        // size leaves the font size unset and reading continues.
                        DocumentEnumMapper.CreateNotSupportedException(ResourceStrings.GetString(-1865161936), child[ResourceStrings.GetString(-1865397158)]);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865399720)) {
                    double expansion;
                    // Same half-point conversion as font size; a failed conversion is skipped
                    // silently.
                    if (DocumentEnumMapper.TryConvertLength(child[ResourceStrings.GetString(-1865397158)], value => value / 2d, GemBox.Document.LengthUnit.Point, out expansion)) {
                        style.SetExpansion(expansion);
                    }
                }
                else if (name == ResourceStrings.GetString(-1865399516)) {
                    style.SetSmallCaps(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865399697)) {
                    // The spacing attribute is in twips and ParsePoints converts it to points.
                    style.SetSpacing(DocumentEnumMapper.ParsePoints(child[ResourceStrings.GetString(-1865397158)], GemBox.Document.LengthUnit.Twip));
                }
                else if (name == ResourceStrings.GetString(-1865399549)) {
                    style.SetBold(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865397067)) {
                    // This is the only branch that sets the run style id output; it stays null
                    // otherwise.
                    styleId = child[ResourceStrings.GetString(-1865397158)];
                }
                else if (name == ResourceStrings.GetString(-1865399447)) {
                    // ApplyStrikethrough handles one value attribute, and unknown values change
                    // nothing.
                    ApplyStrikethrough(style, child[ResourceStrings.GetString(-1865397158)]);
                }
                else if (name == "u") {
                    // Both the underline type and its color are read from the same element, and
                    // either one may be missing.
                    ApplyUnderline(style, child[ResourceStrings.GetString(-1865397158)], child[ResourceStrings.GetString(-1865397162)]);
                }
                else if (name == ResourceStrings.GetString(-1865397064)) {
                    style.SetEmboss(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865397095)) {
                    style.SetImprint(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865397184)) {
                    // Language, category and comments all come from one element. Each is applied
                    // only when present.
                    ApplyLanguage(style, child[ResourceStrings.GetString(-1865397158)], child[ResourceStrings.GetString(-1865401829)], child[ResourceStrings.GetString(-1865399731)]);
                }
                else if (name == ResourceStrings.GetString(-1865019275)) {
                    style.SetCaption(child.ReadTextCompact());
                }
                else if (name == ResourceStrings.GetString(-1865399503)) {
                    style.SetHyperlink(child.ReadTextCompact());
                }
                else if (name == ResourceStrings.GetString(-1865019284)) {
                    style.SetKeywords(child.ReadTextCompact());
                }
                else if (name == ResourceStrings.GetString(-1865019318)) {
                    // Parsed twice from the same text: once for the string value and once for the
                    // pen.
                    string content = child.ReadAllText();
                    // The same text is parsed twice, once for the string value and once for the
                    // drawing object.
                    ElementReader2.ReadWith(content, inner => style.SetTitle(inner.ReadTextCompact()));
                    // The pen is read with the theme colors, which are null when context is null.
                    ElementReader2.ReadWith(content, inner => style.OutlinePen = DrawingConverter.ReadPen(inner, context?.GetThemeColors()));
                }
                else if (name == ResourceStrings.GetString(-1865019388)) {
                    // Mirrors the previous branch: a text value and then the first brush, both
                    // from the same content string.
                    string content = child.ReadAllText();
                    ElementReader2.ReadWith(content, inner => style.SetAuthor(inner.ReadTextCompact()));
                    ElementReader2.ReadWith(content, inner => style.FillBrush = DrawingConverter.ReadFirstBrush(inner, context?.GetThemeColors()));
                }
                else if (name == ResourceStrings.GetString(-1865019270)) {
                    style.SetSubject(child.ReadTextCompact());
                }
                else if (name == ResourceStrings.GetString(-1865397027)) {
                    style.SetNoProof(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865399532)) {
                    style.SetSnapToGrid(child.GetBoolAttribute(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865019301)) {
                    // Two specific values select tabular or proportional spacing. Anything else,
                    // including a missing attribute, selects Default, so this element always sets
                    // a value.
                    string value = child[ResourceStrings.GetString(-1865397158)];
                    GemBox.Document.NumberSpacing numberSpacing;
                    if (value == ResourceStrings.GetString(-1865019208)) {
                        numberSpacing = GemBox.Document.NumberSpacing.Tabular;
                    }
                    else if (value == ResourceStrings.GetString(-1865019222)) {
                        numberSpacing = GemBox.Document.NumberSpacing.Proportional;
                    }
                    else {
                        numberSpacing = GemBox.Document.NumberSpacing.Default;
                    }

                    style.SetNumberSpacing(numberSpacing);
                }
            }
        }

        return style;
    }

    /// <summary>
    /// Overload that discards the run style id and always starts from a new style.
    /// </summary>
    public static TextStyle ReadRunProperties(ElementReader2 reader, StyleSheetContext context, out CellReadResult runChange)
    {
        return ReadRunProperties(reader, context, out _, out runChange, null);
    }

    /// <summary>
    /// Reads into the base format's text style when one is given, or into a new style otherwise.
    /// The result is wrapped in a new CharacterFormat.
    /// </summary>
    public static GemBox.Document.CharacterFormat ReadCharacterFormatFrom(ElementReader2 reader, StyleSheetContext context, out string styleId, out CellReadResult runChange, GemBox.Document.CharacterFormat baseFormat)
    {
        return new GemBox.Document.CharacterFormat(ReadRunProperties(reader, context, out styleId, out runChange, baseFormat?.GetTextStyle()));
    }

    public static GemBox.Document.CharacterFormat ReadCharacterFormatFrom(ElementReader2 reader, StyleSheetContext context)
    {
        // Plain form with no base format, and with the run style id and change record discarded.
        return ReadCharacterFormatFrom(reader, context, out _, out _, null);
    }

    public static GemBox.Document.Tables.TableFormat ReadTableFormat(ElementReader2 reader, bool isStyle, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors)
    {
        // Table format reader that keeps only the format and discards the six extra outputs of the
        // fuller overload.
        return ReadTableFormat(reader, isStyle, themeColors, out _, out _, out _, out _, out _, out _);
    }

    /// <summary>
    /// Reads the table style options. A hex value attribute takes precedence and is decoded by
    /// ParseTableLook; otherwise separate boolean attributes are read.
    /// </summary>
    private static GemBox.Document.Tables.TableStyleOptions ReadTableLook(ElementReader2 reader)
    {
        if (reader[ResourceStrings.GetString(-1865397158)] != null) {
            return ParseTableLook(reader[ResourceStrings.GetString(-1865397158)]);
        }

        GemBox.Document.Tables.TableStyleOptions options = GemBox.Document.Tables.TableStyleOptions.None;
        bool value;
        // The non-short-circuit & evaluates both sides, and a flag is added only when the
        // attribute parsed and is true.
        if (reader.TryGetAttribute<bool>(ResourceStrings.GetString(-1865019169), out value) & value) {
            options |= GemBox.Document.Tables.TableStyleOptions.FirstColumn;
        }

        if (reader.TryGetAttribute<bool>(ResourceStrings.GetString(-1865019187), out value) & value) {
            options |= GemBox.Document.Tables.TableStyleOptions.FirstRow;
        }

        if (reader.TryGetAttribute<bool>(ResourceStrings.GetString(-1865017538), out value) & value) {
            options |= GemBox.Document.Tables.TableStyleOptions.LastColumn;
        }

        if (reader.TryGetAttribute<bool>(ResourceStrings.GetString(-1865017555), out value) & value) {
            options |= GemBox.Document.Tables.TableStyleOptions.LastRow;
        }

        // The last two attributes work in reverse: banding is added unless the attribute is
        // present and true. With no attributes at all, the result is BandedRows plus
        // BandedColumns.
        if (!(reader.TryGetAttribute<bool>(ResourceStrings.GetString(-1865017569), out value) & value)) {
            options |= GemBox.Document.Tables.TableStyleOptions.BandedRows;
        }

        if (!(reader.TryGetAttribute<bool>(ResourceStrings.GetString(-1865017599), out value) & value)) {
            options |= GemBox.Document.Tables.TableStyleOptions.BandedColumns;
        }

        return options;
    }

    /// <summary>
    /// Copies the id, author, date and tag onto the revision. The date is applied only when
    /// DateTime.TryParse succeeds under the current culture, so an unparsable date leaves the
    /// revision's date untouched.
    /// </summary>
    public static void ReadRevisionInfo(ElementReader2 reader, Revision2 revision)
    {
        revision.SetId(reader[ResourceStrings.GetString(-1865399963)]);
        revision.Author = reader[ResourceStrings.GetString(-1865397136)];
        System.DateTime date;
        if (System.DateTime.TryParse(reader[ResourceStrings.GetString(-1865400165)], out date)) {
            revision.SetDate(date);
        }

        revision.SetTag(reader[ResourceStrings.GetString(-1865017389)]);
    }

    public static GemBox.Document.Tables.TableCellFormat ReadTableCellFormat(ElementReader2 reader, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors)
    {
        // Overload of the cell format reader that drops its two extra outputs.
        return ReadTableCellFormat(reader, themeColors, out _, out _);
    }

    /// <summary>
    /// Orientation changes only when its attribute is present. The paper code behaves differently:
    /// a missing attribute reads as -1 and clears PaperCode to null.
    /// </summary>
    public static void ApplyPageSetup(ElementReader2 reader, GemBox.Document.PageSetup pageSetup)
    {
        string orientation = reader[ResourceStrings.GetString(-1865407935)];
        if (orientation != null) {
            pageSetup.Orientation = DocumentEnumMapper.ParseOrientation(orientation);
        }

        int paperCode = reader.GetIntAttribute(ResourceStrings.GetString(-1865407820), -1);
        if (paperCode == -1) {
            pageSetup.PaperCode = null;
        }
        else {
            pageSetup.PaperCode = paperCode;
        }

        // ReadLengthOrZero sets 0 for an empty attribute and leaves the value unchanged when the
        // attribute is missing or cannot be parsed.
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865225572), value => pageSetup.RawPageWidth = value);
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865222999), value => pageSetup.RawPageHeight = value);
    }

    /// <summary>
    /// Each margin follows the ReadLengthOrZero rules independently, so a partial element updates
    /// only the margins it names.
    /// </summary>
    public static void ApplyPageMargins(ElementReader2 reader, GemBox.Document.PageMargins margins)
    {
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406271), value => margins.Top = value);
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406365), value => margins.Right = value);
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865404617), value => margins.Bottom = value);
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406415), value => margins.Left = value);
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865396223), value => margins.Header = value);
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865395632), value => margins.Footer = value);
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865407906), value => margins.Gutter = value);
    }

    public static void ApplyPageBorders(ElementReader2 reader, GemBox.Document.PageSetup pageSetup)
    {
        // Only one specific value switches front display off; any other value leaves the current
        // setting.
        if (reader[ResourceStrings.GetString(-1865017403)] == ResourceStrings.GetString(-1865017400)) {
            pageSetup.PageBorders.AlwaysDisplayInFront = false;
        }

        string display = reader[ResourceStrings.GetString(-1865294910)];
        // Two display values set exclusive page flags. Any other value sets neither and does not
        // reset flags already true.
        if (display == ResourceStrings.GetString(-1865017795)) {
            pageSetup.PageBorders.ApplyToFirstPageOnly = true;
        }
        else if (display == ResourceStrings.GetString(-1865017811)) {
            pageSetup.PageBorders.ApplyToAllExceptFirstPage = true;
        }

        // MeasureFromEdgeOfPage is switched off for every value except one, including when the
        // attribute is missing.
        if (reader[ResourceStrings.GetString(-1865408216)] != ResourceStrings.GetString(-1865398442)) {
            pageSetup.PageBorders.MeasureFromEdgeOfPage = false;
        }

        // The border set is built over ParagraphFormat.BorderTypes, so a side not listed there is
        // ignored.
        pageSetup.BorderSet = ReadBorders(reader, GemBox.Document.ParagraphFormat.BorderTypes);
    }

    /// <summary>
    /// Line numbering is applied only when the count-by value is positive; otherwise every other
    /// line numbering attribute is ignored.
    /// </summary>
    public static void ApplyLineNumbering(ElementReader2 reader, GemBox.Document.PageSetup pageSetup)
    {
        int countBy = reader.GetIntAttribute(ResourceStrings.GetString(-1865407877), 0);
        if (countBy > 0) {
            pageSetup.LineNumberCountBy = countBy;
            // The stored start is zero-based, so a missing or zero attribute gives a starting
            // number of 1.
            pageSetup.LineStartingNumber = reader.GetIntAttribute(ResourceStrings.GetString(-1865156056), 0) + 1;
            ReadLength(reader, ResourceStrings.GetString(-1865407891), value => pageSetup.LineNumberDistanceFromText = value);
            pageSetup.LineNumberRestartSetting = DocumentEnumMapper.ParseLineNumberRestart(reader[ResourceStrings.GetString(-1865407991)]);
        }
    }

    public static void ApplyPageNumbering(ElementReader2 reader, GemBox.Document.PageSetup pageSetup)
    {
        // A missing start reads as -1 and is skipped, while 0 and above are applied.
        int start = reader.GetIntAttribute(ResourceStrings.GetString(-1865156056), -1);
        if (start > -1) {
            pageSetup.PageStartingNumber = start;
        }

        string format = reader[ResourceStrings.GetString(-1865408222)];
        if (!string.IsNullOrEmpty(format)) {
            pageSetup.PageNumberStyle = NumberingImporter.ParseNumberStyle(format);
        }

        int chapterStyle = reader.GetIntAttribute(ResourceStrings.GetString(-1865017830), -1);
        // Only chapter styles 1 to 9 are applied; anything else, including a missing attribute,
        // leaves the setting alone.
        if (chapterStyle > 0 && chapterStyle < 10) {
            pageSetup.SetChapterStyle(chapterStyle);
        }

        string separator = reader[ResourceStrings.GetString(-1865017846)];
        if (!string.IsNullOrEmpty(separator)) {
            pageSetup.SetChapterSeparator(DocumentEnumMapper.ParseNumberingSeparator(separator));
        }
    }

    /// <summary>
    /// Sets the text columns on the page setup, either as a simple count or from explicit column
    /// children. The line-between flag is read first and applied last to whichever collection ends
    /// up on the page setup.
    /// </summary>
    public static void ApplyTextColumns(ElementReader2 reader, GemBox.Document.PageSetup pageSetup)
    {
        bool lineBetween = reader.GetBoolAttribute(ResourceStrings.GetString(-1865407799), false);
        // A missing attribute counts as evenly spaced.
        if (reader.GetBoolAttribute(ResourceStrings.GetString(-1865408249), true)) {
            int count = reader.GetIntAttribute(ResourceStrings.GetString(-1865404359), 1);
            // A count below 1 leaves the existing collection in place, and the spacing below is
            // then applied to that existing collection.
            if (count >= 1) {
                pageSetup.TextColumns = new GemBox.Document.TextColumnCollection(count);
            }

            ReadLength(reader, ResourceStrings.GetString(-1865263588), value => pageSetup.TextColumns.SpaceAfter = value);
        }
        else {
            // Widths and spacings are stored as a flat list of pairs, width then spacing, so that
            // column index times 2 addresses each pair.
            System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>();
            using (SubtreeEnumerator children = reader.ReadNext().Items()) {
                while (children.MoveNext()) {
                    ElementReader2 child = children.Current;
                    if (child.GetName() == ResourceStrings.GetString(-1865408138)) {
                        double width = 0d;
                        double space = 0d;
                        ReadLength(child, ResourceStrings.GetString(-1865225572), value => width = value);
                        ReadLength(child, ResourceStrings.GetString(-1865263588), value => space = value);
                        values.Add(width);
                        // A missing, zero or negative spacing is stored as 0.
                        values.Add(space > 0d ? space : 0d);
                    }
                }
            }

            // With no column children, a single column of 9406 twips is used, which the converter
            // turns into 470.3 points.
            if (values.Count == 0) {
                values.Add(GemBox.Document.LengthUnitConverter.Convert(9406d, GemBox.Document.LengthUnit.Twip, GemBox.Document.LengthUnit.Point));
                values.Add(0d);
            }

            // The count is always even because pairs are added two at a time, so halving it gives
            // the column count. EvenlySpaced is turned off so the explicit widths apply.
            GemBox.Document.TextColumnCollection columns = new GemBox.Document.TextColumnCollection(values.Count / 2) { EvenlySpaced = false };
            pageSetup.TextColumns = columns;
            for (int index = 0; index < columns.Count; index++) {
                GemBox.Document.TextColumn column = columns[index];
                column.Width = values[index * 2];
                column.SpaceAfter = values[index * 2 + 1];
            }
        }

        pageSetup.TextColumns.LineBetween = lineBetween;
    }

    /// <summary>
    /// Reads the two numbers of a numbering reference from its children. Both start as null, and a
    /// repeated child overwrites the earlier value.
    /// </summary>
    private static void ReadNumberingReference(ElementReader2 reader, out System.Nullable<int> firstNumber, out System.Nullable<int> secondNumber)
    {
        firstNumber = null;
        secondNumber = null;
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865404415)) {
                    // The first number uses GetIntAttribute with no default, while the second
                    // defaults to 0 when its attribute is missing.
                    firstNumber = child.GetIntAttribute(ResourceStrings.GetString(-1865397158));
                }
                else if (name == ResourceStrings.GetString(-1865404369)) {
                    secondNumber = child.GetIntAttribute(ResourceStrings.GetString(-1865397158), 0);
                }
            }
        }
    }

    /// <summary>
    /// Lazy iterator: nothing is read until the caller enumerates, and the child enumerator is
    /// disposed when enumeration ends or the caller disposes the sequence. Only children with one
    /// specific name become columns.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<GemBox.Document.Tables.TableColumn> EnumerateTableColumns(ElementReader2 reader)
    {
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                if (child.GetName() == ResourceStrings.GetString(-1865409242)) {
                    yield return ReadTableColumn(child);
                }
            }
        }
    }

    /// <summary>
    /// Lazily yields a key and value for each regex match in document order. Duplicate keys are
    /// yielded as many times as they occur.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> EnumerateAttributePairs(string text)
    {
        foreach (System.Text.RegularExpressions.Match match in AttributePairRegex.Matches(text)) {
            if (match.Success) {
                yield return new System.Collections.Generic.KeyValuePair<string, string>(match.Groups[ResourceStrings.GetString(-1865257806)].Value, match.Groups[ResourceStrings.GetString(-1865273197)].Value);
            }
        }
    }

    /// <summary>
    /// Builds a field from code text. A null code throws. After trimming spaces and tabs, the first
    /// word selects the field type and the rest becomes the instruction, or null when there is no
    /// rest.
    /// </summary>
    public static GemBox.Document.Field CreateField(GemBox.Document.DocumentModel document, string code, bool isDirty, bool isLocked)
    {
        ArgumentValidator.ThrowIfNull(code, ResourceStrings.GetString(-1865017732));
        code = code.Trim(FieldSeparators);
        string[] parts = null;
        if (string.IsNullOrEmpty(code)) {
            // Empty or all-whitespace code gives one empty part, so the field type is looked up
            // for an empty name and the instruction is null.
            parts = new string[] { string.Empty };
        }
        else if (StringExtensions.StartsWith(code, '=')) {
            // A leading equals sign selects a fixed field name, and the rest, with leading spaces
            // and tabs trimmed, becomes the instruction. For example, "=A1+1" gives an instruction
            // of "A1+1".
            parts = new string[] { ResourceStrings.GetString(-1865223430), code.Substring(1).TrimStart(FieldSeparators) };
        }
        else {
            // Splits into at most two parts, so the instruction keeps its own spaces. For example,
            // "DATE \@ yyyy" gives the name DATE and the instruction "\@ yyyy".
            parts = code.Split(FieldSeparators, 2, System.StringSplitOptions.RemoveEmptyEntries);
        }

        // The field starts with no child elements, and the dirty and locked flags are copied as
        // given.
        return new GemBox.Document.Field(document, FieldUtilities.GetFieldType(parts[0]), parts.Length > 1 ? parts[1] : null, System.Array.Empty<GemBox.Document.Element>()) { IsDirty = isDirty, IsLocked = isLocked };
    }

    /// <summary>
    /// Removes the header or footer of the given type only if the collection has one, so a missing
    /// type is not an error.
    /// </summary>
    public static void RemoveHeaderFooter(GemBox.Document.HeaderFooterCollection headersFooters, GemBox.Document.HeaderFooterType type)
    {
        GemBox.Document.HeaderFooter headerFooter = headersFooters[type];
        if (headerFooter != null) {
            headersFooters.Remove(headerFooter);
        }
    }

    /// <summary>
    /// Creates the cell lazily: the first call makes a cell for the owner's document, appends it
    /// and stores it through the ref, and later calls with the same variable return that stored
    /// cell.
    /// </summary>
    public static GemBox.Document.Tables.TableCell GetOrCreateTableCell(GemBox.Document.Tables.TableCellCollection cells, ref GemBox.Document.Tables.TableCell cell)
    {
        if (cell == null) {
            cell = new GemBox.Document.Tables.TableCell(cells.GetOwner().Document);
            cells.Add(cell);
        }

        return cell;
    }

    /// <summary>
    /// Builds a shading brush from its pattern value and two resolved colors. A missing foreground
    /// defaults to Auto, and a missing background defaults to Empty.
    /// </summary>
    private static PatternBrush2 ReadShading(ElementReader2 reader, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors)
    {
        GemBox.Document.Color foreground = ResolveColor(reader, ResourceStrings.GetString(-1865017750), ResourceStrings.GetString(-1865397162), ResourceStrings.GetString(-1865017767), ResourceStrings.GetString(-1865017677), themeColors, GemBox.Document.Color.Auto);
        GemBox.Document.Color background = ResolveColor(reader, ResourceStrings.GetString(-1865017682), ResourceStrings.GetString(-1865404444), ResourceStrings.GetString(-1865017698), ResourceStrings.GetString(-1865017719), themeColors, GemBox.Document.Color.Empty);
        return new PatternBrush2(reader[ResourceStrings.GetString(-1865397158)], foreground, background);
    }

    /// <summary>
    /// Resolves a run color from theme attributes or the value attribute. With no usable source it
    /// returns Empty, because the null default falls through to Empty.
    /// </summary>
    private static GemBox.Document.Color ReadRunColor(ElementReader2 reader, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors)
    {
        return ResolveColor(reader, ResourceStrings.GetString(-1865017750), ResourceStrings.GetString(-1865397158), ResourceStrings.GetString(-1865017627), ResourceStrings.GetString(-1865017644), themeColors, null);
    }

    /// <summary>
    /// Resolution order is a theme name, looked up directly and then through ThemeColorAliases,
    /// then the direct color attribute, then the default. A theme name that cannot be resolved, or
    /// a null dictionary, falls through to the direct color.
    /// </summary>
    private static GemBox.Document.Color ResolveColor(ElementReader2 reader, string themeAttribute, string colorAttribute, string shadeAttribute, string tintAttribute, System.Collections.Generic.IDictionary<string, GemBox.Document.Color> themeColors, System.Nullable<GemBox.Document.Color> defaultColor)
    {
        string themeName = reader[themeAttribute];
        if (themeName != null && themeColors != null) {
            GemBox.Document.Color color;
            string alias;
            // The && binds tighter than ||, so the alias is tried only when the direct lookup
            // fails. The alias lookup also overwrites color.
            if (themeColors.TryGetValue(themeName, out color) || ThemeColorAliases.TryGetValue(themeName, out alias) && themeColors.TryGetValue(alias, out color)) {
                ColorCoordinates coordinates = null;
                byte value;
                // Shade is a hex byte and takes precedence over tint. For example, "BF" is 191,
                // and 191 divided by 255 is about 0.749, which is used as a luminance multiplier.
                // A value longer than one byte, such as "1FF", fails to parse and is ignored.
                if (byte.TryParse(reader[shadeAttribute], System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out value)) {
                    // An Auto theme color has no usable RGB, so it is swapped for black or white
                    // by name before a shade or tint is applied. This happens only on these two
                    // paths.
                    if (color.IsAuto()) {
                        color = GetDefaultThemeColor(themeName);
                    }

                    coordinates = new ColorCoordinates();
                    coordinates.SetRedByte(color.R);
                    coordinates.SetGreenByte(color.G);
                    coordinates.SetBlueByte(color.B);
                    double shade = value / 255d;
                    new ColorTransform2(ColorTransformType.LumMod, shade).Apply(coordinates);
                }
                else if (byte.TryParse(reader[tintAttribute], System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out value)) {
                    if (color.IsAuto()) {
                        color = GetDefaultThemeColor(themeName);
                    }

                    coordinates = new ColorCoordinates();
                    coordinates.SetRedByte(color.R);
                    coordinates.SetGreenByte(color.G);
                    coordinates.SetBlueByte(color.B);
                    // Tint scales the luminance by the tint fraction and then adds back 1 minus
                    // that fraction. For example, "99" is 153, giving 0.6, so the luminance
                    // becomes 0.6 times the old value plus 0.4.
                    double tint = value / 255d;
                    new ColorTransform2(ColorTransformType.LumMod, tint).Apply(coordinates);
                    new ColorTransform2(ColorTransformType.LumOff, 1d - tint).Apply(coordinates);
                }

                if (coordinates != null) {
                    color = new GemBox.Document.Color(coordinates.GetRgb());
                }

                // When the theme matched but neither shade nor tint parsed, the theme color is
                // returned as it is, Auto included.
                return color;
            }
        }

        string directColor = reader[colorAttribute];
        if (!string.IsNullOrEmpty(directColor)) {
            // The second flag is true here, unlike the hex path in ReadHexColor.
            return DocumentEnumMapper.ParseColor(directColor, true);
        }

        return defaultColor ?? GemBox.Document.Color.Empty;
    }

    /// <summary>
    /// Maps some theme names to black and others to white; every other name stays Auto.
    /// </summary>
    private static GemBox.Document.Color GetDefaultThemeColor(string themeName)
    {
        if (themeName == ResourceStrings.GetString(-1865018688) || themeName == ResourceStrings.GetString(-1865018726) || themeName == ResourceStrings.GetString(-1864992957) || themeName == ResourceStrings.GetString(-1864992951)) {
            return GemBox.Document.Color.Black;
        }

        if (themeName == ResourceStrings.GetString(-1864992853) || themeName == ResourceStrings.GetString(-1864992879) || themeName == ResourceStrings.GetString(-1865018690) || themeName == ResourceStrings.GetString(-1865018646)) {
            return GemBox.Document.Color.White;
        }

        return GemBox.Document.Color.Auto;
    }

    /// <summary>
    /// Builds a font set from the script attribute and four font name attributes, each resolved
    /// through ReadFontName. It returns null when the set is empty so callers can tell that no
    /// fonts were given.
    /// </summary>
    private static System.Nullable<GemBox.Document.StyleImplementation.FontsData> ReadFonts(ElementReader2 reader, LocalizedNameResolver resolver)
    {
        GemBox.Document.StyleImplementation.FontsData fonts = new GemBox.Document.StyleImplementation.FontsData(DocumentEnumMapper.ParseFontScript(reader[ResourceStrings.GetString(-1865399646)]), ReadFontName(reader, ResourceStrings.GetString(-1865240543), resolver), ReadFontName(reader, ResourceStrings.GetString(-1865399618), resolver), ReadFontName(reader, ResourceStrings.GetString(-1865399731), resolver), ReadFontName(reader, ResourceStrings.GetString(-1865397095), resolver));
        if (!fonts.IsEmpty) {
            return fonts;
        }

        return null;
    }

    /// <summary>
    /// With a resolver, the name stored under the attribute key plus a fixed suffix is resolved
    /// first, and the plain attribute is used only when resolution returns null. Without a
    /// resolver, the plain attribute is used directly.
    /// </summary>
    private static string ReadFontName(ElementReader2 reader, string attribute, LocalizedNameResolver resolver)
    {
        string fontName;
        if (resolver != null) {
            fontName = resolver.ResolveName(reader[attribute + ResourceStrings.GetString(-1865017660)]);
            if (fontName == null) {
                return reader[attribute];
            }
        }
        else {
            fontName = reader[attribute];
        }

        return fontName;
    }

    /// <summary>
    /// One value clears both strike styles. The other two each set only their own flag and leave
    /// the other as it was, and any other value does nothing.
    /// </summary>
    private static void ApplyStrikethrough(TextStyle style, string value)
    {
        if (value == ResourceStrings.GetString(-1865295331)) {
            style.SetDoubleStrikethrough(false);
            style.SetStrikethrough(false);
            return;
        }

        if (value == ResourceStrings.GetString(-1865017656)) {
            style.SetDoubleStrikethrough(true);
            return;
        }

        if (value == ResourceStrings.GetString(-1865018056)) {
            style.SetStrikethrough(true);
        }
    }

    /// <summary>
    /// Type and color are applied independently, and a null argument leaves that part unchanged.
    /// </summary>
    private static void ApplyUnderline(TextStyle style, string underline, string color)
    {
        if (underline != null) {
            style.SetUnderline(DocumentEnumMapper.ParseUnderlineType(underline));
        }

        if (color != null) {
            style.SetUnderlineColor(DocumentEnumMapper.ParseColor(color, true));
        }
    }

    private static void ApplyLanguage(TextStyle style, string language, string category, string comments)
    {
        // LanguageMapper is consulted only for non-empty text, and the culture is applied only
        // when the mapper returns one.
        System.Globalization.CultureInfo culture = !string.IsNullOrEmpty(language) ? LanguageMapper.GetCulture(language) : null;
        if (culture != null) {
            style.SetLanguage(culture);
        }

        if (!string.IsNullOrEmpty(category)) {
            style.SetCategory(category);
        }

        if (!string.IsNullOrEmpty(comments)) {
            style.SetComments(comments);
        }
    }

    /// <summary>
    /// Every child becomes a tab stop, whatever its element name, in document order.
    /// </summary>
    private static TabStopCollection2 ReadTabs(ElementReader2 reader)
    {
        System.Collections.Generic.List<GemBox.Document.TabStop> tabStops = new System.Collections.Generic.List<GemBox.Document.TabStop>();
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                tabStops.Add(ReadTabStop(children.Current));
            }
        }

        return new TabStopCollection2(tabStops);
    }

    private static GemBox.Document.TabStop ReadTabStop(ElementReader2 reader)
    {
        string leader = reader[ResourceStrings.GetString(-1865404661)];
        // The position is in twips and converted to points. A missing or empty leader becomes None
        // without calling the parser.
        return new GemBox.Document.TabStop(DocumentEnumMapper.ParsePoints(reader[ResourceStrings.GetString(-1865404667)], GemBox.Document.LengthUnit.Twip), DocumentEnumMapper.ParseTabStopAlignment(reader[ResourceStrings.GetString(-1865397158)]), string.IsNullOrEmpty(leader) ? GemBox.Document.TabStopLeader.None : DocumentEnumMapper.ParseTabStopLeader(leader));
    }

    /// <summary>
    /// Reads indentation in absolute lengths and in character hundredths. Order matters because
    /// later setters overwrite earlier ones.
    /// </summary>
    private static void ReadIndentation(ElementReader2 reader, ParagraphProperties properties)
    {
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406415), value => properties.SetLeftIndent(value));
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406365), value => properties.SetRightIndent(value));
        // Two attributes share SetSpecialIndent: the first stores its value negated and the second
        // stores it as is, so when both are present the second wins.
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406442), value => properties.SetSpecialIndent(-value));
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406458), value => properties.SetSpecialIndent(value));
        // Character indents are in hundredths, so 150 gives 1.5 characters. Missing attributes are
        // skipped, not zeroed.
        ReadHundredths(reader, ResourceStrings.GetString(-1865406426), value => properties.SetLeftIndentChars(value), true);
        ReadHundredths(reader, ResourceStrings.GetString(-1865406377), value => properties.SetRightIndentChars(value), true);
        ReadHundredths(reader, ResourceStrings.GetString(-1865406456), value => properties.SetSpecialIndentChars(-value), true);
        ReadHundredths(reader, ResourceStrings.GetString(-1865018090), value => properties.SetSpecialIndentChars(value), true);
        // These last two attributes write the left and right indents again, replacing the earlier
        // values whenever they are present.
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865156056), value => properties.SetLeftIndent(value));
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865398335), value => properties.SetRightIndent(value));
    }

    /// <summary>
    /// Reads the spaces before and after, their line-based variants, two suppression flags, and the
    /// line spacing rule with its value.
    /// </summary>
    private static void ReadSpacing(ElementReader2 reader, ParagraphProperties properties)
    {
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406394), value => properties.SetSpaceBefore(value));
        ReadLengthOrZero(reader, ResourceStrings.GetString(-1865406391), value => properties.SetSpaceAfter(value));
        ReadHundredths(reader, ResourceStrings.GetString(-1865018109), value => properties.SetSpaceBeforeLines(value), true);
        ReadHundredths(reader, ResourceStrings.GetString(-1865017999), value => properties.SetSpaceAfterLines(value), true);
        // The boolean is read only when the attribute exists, so a missing attribute leaves the
        // flag untouched instead of writing a default.
        if (reader[ResourceStrings.GetString(-1865406314)] != null) {
            properties.SetSuppressOverlap(reader.GetBoolAttribute(ResourceStrings.GetString(-1865406314)));
        }

        if (reader[ResourceStrings.GetString(-1865406275)] != null) {
            properties.SetSuppressLineNumbers(reader.GetBoolAttribute(ResourceStrings.GetString(-1865406275)));
        }

        string ruleText = reader[ResourceStrings.GetString(-1865406221)];
        System.Nullable<GemBox.Document.LineSpacingRule> rule = null;
        if (!string.IsNullOrEmpty(ruleText)) {
            rule = DocumentEnumMapper.ParseLineSpacingRule(ruleText);
        }

        // double.MinValue marks a spacing that is missing or unparsable.
        double spacing = DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865406322)], GemBox.Document.LengthUnit.Twip, double.MinValue);
        // A spacing value without a rule is taken as Multiple, while a rule without a spacing
        // value sets only the rule.
        if (spacing != double.MinValue && !rule.HasValue) {
            rule = GemBox.Document.LineSpacingRule.Multiple;
        }

        if (!rule.HasValue) {
            return;
        }

        properties.SetLineSpacingRule(rule.Value);
        if (spacing != double.MinValue) {
            // For Multiple, the point value is divided by 12. For example, 240 twips is 12 points,
            // which gives 1.0 line, and 360 twips gives 1.5.
            properties.SetLineSpacing(rule.Value == GemBox.Document.LineSpacingRule.Multiple ? spacing / 12d : spacing);
        }
    }

    /// <summary>
    /// Reads the line spacing from child elements. The rule starts as AtLeast with a spacing of 0,
    /// so an element with no recognised child returns that pair, and the last recognised child
    /// wins.
    /// </summary>
    private static double ReadLineSpacing(ElementReader2 reader, out GemBox.Document.LineSpacingRule rule)
    {
        double spacing = 0d;
        rule = GemBox.Document.LineSpacingRule.AtLeast;
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                if (name == ResourceStrings.GetString(-1865018016)) {
                    rule = GemBox.Document.LineSpacingRule.Multiple;
                    spacing = ReadMultipleLineSpacing(child);
                }
                else if (name == ResourceStrings.GetString(-1865018029)) {
                    rule = GemBox.Document.LineSpacingRule.Exactly;
                    spacing = ReadExactLineSpacing(child);
                }
            }
        }

        return spacing;
    }

    /// <summary>
    /// Converts hundredths to a whole value, so 150 becomes 1.5.
    /// </summary>
    private static double FromHundredths(int value)
    {
        return value / 100d;
    }

    /// <summary>
    /// Scans the attributes and keeps the last one with the value key; it returns 0 when none is
    /// present.
    /// </summary>
    private static double ReadMultipleLineSpacing(ElementReader2 reader)
    {
        double spacing = 0d;
        using (AttributeSource.AttributeEnumerator2 attributes = reader.GetAttributes().GetEnumerator()) {
            while (attributes.MoveNext()) {
                System.Collections.Generic.KeyValuePair<string, string> attribute = attributes.Current;
                if (attribute.Key == ResourceStrings.GetString(-1865397158)) {
                    spacing = ParseLineSpacingValue(attribute.Value);
                }
            }
        }

        return spacing;
    }

    /// <summary>
    /// Text without a percent sign is an integer in hundred-thousandths, so "150000" gives 1.5.
    /// Text with a percent sign is divided by 100, so "150%" also gives 1.5. XmlConvert throws on
    /// malformed text.
    /// </summary>
    private static double ParseLineSpacingValue(string value)
    {
        if (!StringExtensions.EndsWith(value, '%')) {
            return System.Xml.XmlConvert.ToInt32(value) / 100000d;
        }

        return System.Xml.XmlConvert.ToDouble(value.Substring(0, value.Length - 1)) / 100d;
    }

    /// <summary>
    /// Sets borders on a MultipleBorders from child elements whose names map to border types. A
    /// name that maps to no type, or to any side the target does not support, is skipped.
    /// </summary>
    private static void ReadBorders(ElementReader2 reader, GemBox.Document.MultipleBorders borders, bool isTable)
    {
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                GemBox.Document.MultipleBorderTypes types = DocumentEnumMapper.ParseMultipleBorderTypes(child.GetName());
                if (types != default(GemBox.Document.MultipleBorderTypes) && SupportsBorderTypes(borders, types)) {
                    // Table borders allow art styles. Non-table borders instead keep a nil style
                    // name.
                    borders.SetBorders(types, ReadSingleBorder(child, isTable, !isTable));
                }
            }
        }
    }

    /// <summary>
    /// Builds a border set with one slot per entry of borderTypes, where a border's slot is its
    /// position in that array. Children whose names are not border types, or whose type is not in
    /// the array, are ignored.
    /// </summary>
    private static BorderSet2 ReadBorders(ElementReader2 reader, GemBox.Document.SingleBorderType[] borderTypes)
    {
        BorderSet2 borders = new BorderSet2(borderTypes.Length);
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                System.Nullable<GemBox.Document.SingleBorderType> borderType = DocumentEnumMapper.ParseSingleBorderType(child.GetName());
                if (borderType.HasValue) {
                    int index = System.Array.IndexOf<GemBox.Document.SingleBorderType>(borderTypes, borderType.Value);
                    if (index >= 0) {
                        // SetBorder returns a set that must be assigned back, so the result is
                        // reassigned on each child.
                        borders = borders.SetBorder(index, ReadSingleBorder(child, false, false));
                    }
                }
            }
        }

        return borders;
    }

    /// <summary>
    /// Returns true only if every single side in the requested types is among the supported ones.
    /// An empty request returns true, but callers filter out the default value first.
    /// </summary>
    private static bool SupportsBorderTypes(GemBox.Document.MultipleBorders borders, GemBox.Document.MultipleBorderTypes types)
    {
        foreach (GemBox.Document.SingleBorderType requested in GemBox.Document.MultipleBorders.ToSingleBorderTypes(types)) {
            bool supported = false;
            foreach (GemBox.Document.SingleBorderType available in borders.SupportedBorderTypes) {
                if (available == requested) {
                    supported = true;
                    break;
                }
            }

            if (!supported) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Reads one border. The width attribute is in eighths of a point, so 4 gives 0.5.
    /// </summary>
    private static GemBox.Document.SingleBorder ReadSingleBorder(ElementReader2 reader, bool allowArt, bool keepNil)
    {
        string value = reader[ResourceStrings.GetString(-1865397158)];
        bool isSupported;
        GemBox.Document.BorderStyle style = DocumentEnumMapper.ParseBorderStyle(value, allowArt, out isSupported);
        double width = reader.GetIntAttribute(ResourceStrings.GetString(-1865399727), 0) / 8d;
        // The width is clamped only for a real style, meaning neither the -1 value nor the
        // default. For example, 2 eighths is 0.25 and stays, while 120 eighths is 15 and becomes
        // 12.
        if (style != (GemBox.Document.BorderStyle)(-1) && style != default(GemBox.Document.BorderStyle)) {
            width = ClampBorderWidth(width);
        }

        // The raw style text is kept when the style is not supported, or when keepNil is set and
        // the value equals one specific string. Otherwise the name is null.
        string styleName = !isSupported || (keepNil && value == ResourceStrings.GetString(-1865193199)) ? value : null;
        return new GemBox.Document.SingleBorder(style, DocumentEnumMapper.ParseColor(reader[ResourceStrings.GetString(-1865397162)], true), width, reader.GetIntAttribute(ResourceStrings.GetString(-1865263588), 0), reader.GetBoolAttribute(ResourceStrings.GetString(-1865399503), false), styleName, null);
    }

    private static double ClampBorderWidth(double width)
    {
        if (width < 0.25) {
            return 0.25;
        }

        if (width > 12d) {
            return 12d;
        }

        return width;
    }

    /// <summary>
    /// Parses a twip length attribute and calls the setter only on success, so a missing or bad
    /// value leaves the target unchanged.
    /// </summary>
    private static void ReadLength(ElementReader2 reader, string attribute, System.Action<double> setter)
    {
        double value;
        if (DocumentEnumMapper.TryParseLength(reader[attribute], GemBox.Document.LengthUnit.Twip, out value)) {
            setter(value);
        }
    }

    private static void ReadLengthOrZero(ElementReader2 reader, string attribute, System.Action<double> setter)
    {
        // An empty string sets 0. A missing attribute gives null, so it goes to ReadLength like
        // any other value.
        if (reader[attribute]?.Length == 0) {
            setter(0d);
            return;
        }

        ReadLength(reader, attribute, setter);
    }

    /// <summary>
    /// Reads an integer in hundredths. Missing or empty text sets 0 only when skipMissing is false.
    /// </summary>
    private static void ReadHundredths(ElementReader2 reader, string attribute, System.Action<double> setter, bool skipMissing)
    {
        string text = reader[attribute];
        if (string.IsNullOrEmpty(text)) {
            if (!skipMissing) {
                setter(0d);
            }

            return;
        }

        int value;
        // NumberStyles.Float lets text such as "150.00" parse to 150, but "150.5" fails because it
        // has a non-zero fraction. A failed parse leaves the target unchanged.
        if (int.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) {
            setter(FromHundredths(value));
        }
    }

    /// <summary>
    /// Reads four padding sides. A side that is never set stays NaN, which marks it as unspecified
    /// in the resulting Padding.
    /// </summary>
    private static GemBox.Document.Padding ReadPadding(ElementReader2 reader)
    {
        double left = double.NaN;
        double top = double.NaN;
        double right = double.NaN;
        double bottom = double.NaN;
        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                ElementReader2 child = children.Current;
                string name = child.GetName();
                // Two element names are accepted for the left side and two for the right side.
                if (name == ResourceStrings.GetString(-1865406415) || name == ResourceStrings.GetString(-1865156056)) {
                    ReadPaddingValue(child, value => left = value);
                }
                else if (name == ResourceStrings.GetString(-1865406271)) {
                    ReadPaddingValue(child, value => top = value);
                }
                else if (name == ResourceStrings.GetString(-1865398335) || name == ResourceStrings.GetString(-1865406365)) {
                    ReadPaddingValue(child, value => right = value);
                }
                else if (name == ResourceStrings.GetString(-1865404617)) {
                    ReadPaddingValue(child, value => bottom = value);
                }
            }
        }

        // NormalizePaddingValue clamps negative sides to 0 and keeps NaN as it is.
        return new GemBox.Document.Padding(NormalizePaddingValue(left), NormalizePaddingValue(top), NormalizePaddingValue(right), NormalizePaddingValue(bottom));
    }

    private static double NormalizePaddingValue(double value)
    {
        if (!double.IsNaN(value)) {
            return System.Math.Max(value, 0d);
        }

        return double.NaN;
    }

    private static void ReadPaddingValue(ElementReader2 reader, System.Action<double> setter)
    {
        // A side is set only when its type attribute equals one specific value; otherwise it
        // remains NaN.
        if (reader[ResourceStrings.GetString(-1865214328)] == ResourceStrings.GetString(-1865404542)) {
            double value = DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865225572)], GemBox.Document.LengthUnit.Twip, 0d);
            if (value > 32767d) {
                value = (short)value;
            }

            setter(value);
        }
    }

    /// <summary>
    /// Reads a table width. The default unit means Auto, point widths are converted from twips, and
    /// percentages are accepted either with a percent sign or as a raw number scaled by the unit
    /// factor.
    /// </summary>
    private static GemBox.Document.Tables.TableWidth ReadTableWidth(ElementReader2 reader)
    {
        GemBox.Document.Tables.TableWidthUnit unit = DocumentEnumMapper.ParseTableWidthUnit(reader[ResourceStrings.GetString(-1865214328)]);
        if (unit == default(GemBox.Document.Tables.TableWidthUnit)) {
            return GemBox.Document.Tables.TableWidth.Auto;
        }

        string text = reader[ResourceStrings.GetString(-1865225572)];
        if (unit == GemBox.Document.Tables.TableWidthUnit.Point) {
            return new GemBox.Document.Tables.TableWidth(DocumentEnumMapper.ParsePointsOrDefault(text, GemBox.Document.LengthUnit.Twip, 0d), GemBox.Document.Tables.TableWidthUnit.Point);
        }

        double percentage;
        if (unit == GemBox.Document.Tables.TableWidthUnit.Percentage && text != null && StringExtensions.EndsWith(text, '%') && NumberParser2.TryParse<double>(text.Substring(0, text.Length - 1), out percentage)) {
            // A value written with a percent sign is taken literally, so "50%" gives a width of
            // 50.
            return new GemBox.Document.Tables.TableWidth(percentage, GemBox.Document.Tables.TableWidthUnit.Percentage);
        }

        double value;
        // A missing or unparsable numeric attribute becomes 0 before it is divided by the unit
        // factor.
        return new GemBox.Document.Tables.TableWidth((reader.TryGetAttribute<double>(ResourceStrings.GetString(-1865225572), out value) ? value : 0d) / LengthUnitHelpers.GetUnitFactor(unit), unit);
    }

    private static void ReadTablePositioning(ElementReader2 reader, GemBox.Document.Tables.TablePositioning positioning)
    {
        // A reader at depth 0 is ignored, so the positioning is left untouched.
        if (reader.GetDepth() == 0) {
            return;
        }

        // All four distances are in twips and default to 0 when missing.
        positioning.DistanceFromSurroundingText = new GemBox.Document.Padding(DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865408938)], GemBox.Document.LengthUnit.Twip, 0d), DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865408833)], GemBox.Document.LengthUnit.Twip, 0d), DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865408957)], GemBox.Document.LengthUnit.Twip, 0d), DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865408851)], GemBox.Document.LengthUnit.Twip, 0d));
        positioning.HorizontalPosition = new GemBox.Document.HorizontalPosition(DocumentEnumMapper.ParseHorizontalPositionAnchor(reader[ResourceStrings.GetString(-1865409016)]), DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865408888)], GemBox.Document.LengthUnit.Twip, 0d), DocumentEnumMapper.ParseHorizontalPositionType(reader[ResourceStrings.GetString(-1865408872)]));
        positioning.VerticalPosition = new GemBox.Document.VerticalPosition(DocumentEnumMapper.ParseVerticalPositionAnchor(reader[ResourceStrings.GetString(-1865408921)]), DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865408788)], GemBox.Document.LengthUnit.Twip, 0d), DocumentEnumMapper.ParseVerticalPositionType(reader[ResourceStrings.GetString(-1865408772)]));
    }

    public static GemBox.Document.Tables.TableColumn ReadTableColumn(ElementReader2 reader)
    {
        // The column width is in twips, and a missing or bad value gives 0.
        return new GemBox.Document.Tables.TableColumn(DocumentEnumMapper.ParsePointsOrDefault(reader[ResourceStrings.GetString(-1865225572)], GemBox.Document.LengthUnit.Twip, 0d));
    }

    /// <summary>
    /// Decodes the hex bit mask. For example, "04A0" is 1184, which has bits 1024, 128 and 32 set.
    /// That gives FirstRow and FirstColumn, adds BandedRows because bit 512 is clear, and leaves
    /// out BandedColumns because bit 1024 is set.
    /// </summary>
    private static GemBox.Document.Tables.TableStyleOptions ParseTableLook(string value)
    {
        GemBox.Document.Tables.TableStyleOptions options = GemBox.Document.Tables.TableStyleOptions.None;
        short flags = System.Convert.ToInt16(value, 16);
        if (IsBitSet(flags, 32)) {
            options |= GemBox.Document.Tables.TableStyleOptions.FirstRow;
        }

        if (IsBitSet(flags, 64)) {
            options |= GemBox.Document.Tables.TableStyleOptions.LastRow;
        }

        if (IsBitSet(flags, 128)) {
            options |= GemBox.Document.Tables.TableStyleOptions.FirstColumn;
        }

        if (IsBitSet(flags, 256)) {
            options |= GemBox.Document.Tables.TableStyleOptions.LastColumn;
        }

        if (!IsBitSet(flags, 512)) {
            options |= GemBox.Document.Tables.TableStyleOptions.BandedRows;
        }

        if (!IsBitSet(flags, 1024)) {
            options |= GemBox.Document.Tables.TableStyleOptions.BandedColumns;
        }

        return options;
    }

    private static bool IsBitSet(short flags, short bit)
    {
        return (flags & bit) != 0;
    }

    /// <summary>
    /// Copies each source setting onto target only when the target's value counts as unset for that
    /// field: null, empty, zero, the default, a column span of 1, or a description equal to one
    /// fixed string.
    /// </summary>
    public static void InheritFloatingProperties(FloatingTableProperties target, FloatingTableProperties source)
    {
        if (!target.GetAllowOverlap().HasValue && source.GetAllowOverlap().HasValue) {
            target.SetAllowOverlap(source.GetAllowOverlap());
        }

        if (string.IsNullOrEmpty(target.GetTitle()) && !string.IsNullOrEmpty(source.GetTitle())) {
            target.SetTitle(source.GetTitle());
        }

        if (target.GetHorizontalOffset() == 0 && source.GetHorizontalOffset() != 0) {
            target.SetHorizontalOffset(source.GetHorizontalOffset());
        }

        // The anchors are copied whenever the target lacks one, even if the source's anchor is
        // also null.
        if (!target.GetHorizontalAnchor().HasValue) {
            target.SetHorizontalAnchor(source.GetHorizontalAnchor());
        }

        if (target.GetHeightRule() == default(GemBox.Document.Tables.TableRowHeightRule) && source.GetHeightRule() != default(GemBox.Document.Tables.TableRowHeightRule)) {
            target.SetHeightRule(source.GetHeightRule());
        }

        if (target.GetTopDistance() == 0 && source.GetTopDistance() != 0) {
            target.SetTopDistance(source.GetTopDistance());
        }

        if (target.GetColumnSpan() == 1 && source.GetColumnSpan() != 1) {
            target.SetColumnSpan(source.GetColumnSpan());
        }

        if (!target.GetVerticalAnchor().HasValue) {
            target.SetVerticalAnchor(source.GetVerticalAnchor());
        }

        if (target.GetBottomDistance() == 0 && source.GetBottomDistance() != 0) {
            target.SetBottomDistance(source.GetBottomDistance());
        }

        if (target.GetVerticalOffset() == 0 && source.GetVerticalOffset() != 0) {
            target.SetVerticalOffset(source.GetVerticalOffset());
        }

        if (target.GetDescription() == ResourceStrings.GetString(-1865018250) && source.GetDescription() != ResourceStrings.GetString(-1865018250)) {
            target.SetDescription(source.GetDescription());
        }

        if (target.GetLeftDistance() == 0 && source.GetLeftDistance() != 0) {
            target.SetLeftDistance(source.GetLeftDistance());
        }

        if (!target.GetHorizontalPosition().HasValue && source.GetHorizontalPosition().HasValue) {
            target.SetHorizontalPosition(source.GetHorizontalPosition());
        }

        // When the target's right distance is 0 and a vertical position is copied, the method
        // returns at once, so the right distance is inherited only when no vertical position was
        // copied.
        if (target.GetRightDistance() == 0) {
            if (!target.GetVerticalPosition().HasValue && source.GetVerticalPosition().HasValue) {
                target.SetVerticalPosition(source.GetVerticalPosition());
                return;
            }

            if (source.GetRightDistance() != 0) {
                target.SetRightDistance(source.GetRightDistance());
            }
        }
    }

    /// <summary>
    /// Wraps a block in a frame text box placed from the floating properties. Positions fall back
    /// to the left and right distances in twips when no explicit position is set, and anchors
    /// default to Margin. The size is built from the vertical offset and then the horizontal
    /// offset, each converted from twips to points.
    /// </summary>
    public static GemBox.Document.TextBox CreateFloatingTextBox(GemBox.Document.Block block, FloatingTableProperties properties)
    {
        GemBox.Document.FloatingLayout layout = new GemBox.Document.FloatingLayout(properties.GetHorizontalPosition().HasValue ? new GemBox.Document.HorizontalPosition(properties.GetHorizontalPosition().Value, properties.GetHorizontalAnchor().GetValueOrDefault(GemBox.Document.HorizontalPositionAnchor.Margin)) : new GemBox.Document.HorizontalPosition(properties.GetLeftDistance(), GemBox.Document.LengthUnit.Twip, properties.GetHorizontalAnchor().GetValueOrDefault(GemBox.Document.HorizontalPositionAnchor.Margin)), properties.GetVerticalPosition().HasValue ? new GemBox.Document.VerticalPosition(properties.GetVerticalPosition().Value, properties.GetVerticalAnchor().GetValueOrDefault(GemBox.Document.VerticalPositionAnchor.Margin)) : new GemBox.Document.VerticalPosition(properties.GetRightDistance(), GemBox.Document.LengthUnit.Twip, properties.GetVerticalAnchor().GetValueOrDefault(GemBox.Document.VerticalPositionAnchor.Margin)), new GemBox.Document.Size(GemBox.Document.LengthUnitConverter.Convert(properties.GetVerticalOffset(), GemBox.Document.LengthUnit.Twip, GemBox.Document.LengthUnit.Point), GemBox.Document.LengthUnitConverter.Convert(properties.GetHorizontalOffset(), GemBox.Document.LengthUnit.Twip, GemBox.Document.LengthUnit.Point))) { WrappingStyle = DocumentEnumMapper.ParseTextWrappingStyle(properties.GetDescription()) };
        // A null overlap setting becomes false.
        layout.SetAllowOverlap(properties.GetAllowOverlap().GetValueOrDefault());
        GemBox.Document.TextBox textBox = new GemBox.Document.TextBox(block.Document, layout, properties, new GemBox.Document.Block[] { block });
        textBox.SetIsFrame(true);
        // Internal margins are zeroed, and the fill and outline are cleared, so the box adds no
        // spacing or decoration of its own until ExtractTextBoxBackground sets them.
        textBox.TextBoxFormat.InternalMargin = new GemBox.Document.Padding(0d, 0d);
        // Auto fit is on unless the horizontal offset is non-zero and the height rule is Exact.
        textBox.TextBoxFormat.SetAutoFit(properties.GetHorizontalOffset() == 0 || properties.GetHeightRule() != GemBox.Document.Tables.TableRowHeightRule.Exact);
        textBox.SetFill(null);
        textBox.SetOutline(null);
        GemBox.Document.Tables.Table table = block as GemBox.Document.Tables.Table;
        if (table != null) {
            // A table that is not floating, or has no defined positioning, is laid out outside the
            // cell.
            if (!table.TableFormat.IsFloating() || !table.TableFormat.Positioning.IsDefined()) {
                layout.SetLayoutInCell(false);
            }
        }

        return textBox;
    }

    public static GemBox.Document.TextBox ExtractTextBoxBackground(GemBox.Document.TextBox textBox)
    {
        // FindFirstParagraph can return null, for example when the box has no paragraph and no
        // table with a first cell. In that case no background or border is taken.
        GemBox.Document.Paragraph paragraph = FindFirstParagraph(textBox);
        System.Nullable<GemBox.Document.Color> background = null;
        // Only a non-empty background on the first paragraph starts the shared fill.
        if (paragraph != null && !paragraph.ParagraphFormat.BackgroundColor.IsEmpty) {
            background = paragraph.ParagraphFormat.BackgroundColor;
        }

        // The border is a candidate only when all four sides of the first paragraph equal its top
        // side.
        System.Nullable<GemBox.Document.SingleBorder> border = paragraph?.ParagraphFormat.Borders?.GetBorder(GemBox.Document.SingleBorderType.Top);
        if (border.HasValue && !LengthUnitHelpers.AreBordersEqual(paragraph.ParagraphFormat.Borders, border.Value, new GemBox.Document.SingleBorderType[] { GemBox.Document.SingleBorderType.Top, GemBox.Document.SingleBorderType.Right, GemBox.Document.SingleBorderType.Bottom, GemBox.Document.SingleBorderType.Left })) {
            border = null;
        }

        // Every paragraph among the box's own blocks must have the same background and four-sided
        // border, or that candidate is dropped. Paragraphs inside tables are not checked in this
        // loop.
        foreach (GemBox.Document.Block block in textBox.Blocks) {
            if (block.ElementType == GemBox.Document.ElementType.Paragraph) {
                paragraph = (GemBox.Document.Paragraph)block;
                if (background.HasValue && paragraph.ParagraphFormat.BackgroundColor != background.Value) {
                    background = null;
                }

                if (border.HasValue && !LengthUnitHelpers.AreBordersEqual(paragraph.ParagraphFormat.Borders, border.Value, new GemBox.Document.SingleBorderType[] { GemBox.Document.SingleBorderType.Top, GemBox.Document.SingleBorderType.Right, GemBox.Document.SingleBorderType.Bottom, GemBox.Document.SingleBorderType.Left })) {
                    border = null;
                }
            }
        }

        if (background.HasValue) {
            textBox.SetFill(new GemBox.Document.Drawing.SolidColorBrush() { Color = background.Value });
        }

        if (border.HasValue) {
            GemBox.Document.Drawing.Pen outline = new GemBox.Document.Drawing.Pen();
            outline.Width = border.Value.Width;
            GemBox.Document.Drawing.SolidColorBrush outlineFill = new GemBox.Document.Drawing.SolidColorBrush();
            // An empty border color becomes black for the outline.
            outlineFill.Color = border.Value.Color != GemBox.Document.Color.Empty ? border.Value.Color : GemBox.Document.Color.Black;
            outline.Fill = outlineFill;
            textBox.SetOutline(outline);
        }
        else {
            textBox.SetOutline(null);
        }

        // Whatever moved onto the box is removed from its paragraphs, so it is not drawn twice.
        if (background.HasValue || border.HasValue) {
            foreach (GemBox.Document.Block block in textBox.Blocks) {
                if (block.ElementType == GemBox.Document.ElementType.Paragraph) {
                    paragraph = (GemBox.Document.Paragraph)block;
                    if (background.HasValue) {
                        paragraph.ParagraphFormat.BackgroundColor = GemBox.Document.Color.Empty;
                    }

                    if (border.HasValue) {
                        paragraph.ParagraphFormat.Borders.ClearBorders();
                    }
                }
            }
        }

        // The resulting values, nulls included, are recorded on the floating properties.
        textBox.GetFloatingProperties().SetFillColor(background);
        textBox.GetFloatingProperties().SetBorder(border);
        return textBox;
    }

    private static GemBox.Document.Paragraph FindFirstParagraph(GemBox.Document.TextBox textBox)
    {
        // Prefers the first direct paragraph, then the first paragraph of the first cell of the
        // first table, and otherwise returns null.
        GemBox.Document.Paragraph paragraph = System.Linq.Enumerable.FirstOrDefault<GemBox.Document.Block>(textBox.Blocks, block => block.ElementType == GemBox.Document.ElementType.Paragraph) as GemBox.Document.Paragraph;
        if (paragraph != null) {
            return paragraph;
        }

        GemBox.Document.Tables.Table table = System.Linq.Enumerable.FirstOrDefault<GemBox.Document.Block>(textBox.Blocks, block => block.ElementType == GemBox.Document.ElementType.Table) as GemBox.Document.Tables.Table;
        if (table == null) {
            return null;
        }

        // An empty table or an empty first row gives null instead of an index error.
        if (table.Rows.Count <= 0 || table.Rows[0].Cells.Count <= 0) {
            return null;
        }

        return System.Linq.Enumerable.FirstOrDefault<GemBox.Document.Block>(table.Rows[0].Cells[0].Blocks, block => block.ElementType == GemBox.Document.ElementType.Paragraph) as GemBox.Document.Paragraph;
    }

    /// <summary>
    /// Parses the text and reports matching attributes through the callback. Any exception is
    /// swallowed, so callbacks made before a failure stand and the caller is not told. Null or
    /// empty text makes no calls.
    /// </summary>
    public static void ForEachStyleProperty(string text, System.Action<string, string> callback)
    {
        try {
            if (!string.IsNullOrEmpty(text)) {
                ElementReader2.ReadWith(text, reader => CollectStyleProperties(reader, callback));
            }
        }
        catch {
        }
    }

    /// <summary>
    /// Walks depth first and pre-order: an element's own attributes are checked before its children
    /// are visited. The callback receives the element name and the attribute value, not the
    /// attribute key.
    /// </summary>
    private static void CollectStyleProperties(ElementReader2 reader, System.Action<string, string> callback)
    {
        string name = reader.GetName();
        using (AttributeSource.AttributeEnumerator2 attributes = reader.GetAttributes().GetEnumerator()) {
            while (attributes.MoveNext()) {
                System.Collections.Generic.KeyValuePair<string, string> attribute = attributes.Current;
                if (StylePropertyNames.Contains(attribute.Key)) {
                    callback(name, attribute.Value);
                }
            }
        }

        using (SubtreeEnumerator children = reader.ReadNext().Items()) {
            while (children.MoveNext()) {
                CollectStyleProperties(children.Current, callback);
            }
        }
    }

    public sealed partial class CellReadResult {
        /// <summary>
        /// Receives the nested run style id; it is a field so it can be passed as an out argument,
        /// which properties cannot be.
        /// </summary>
        public string Text;

        public CellReadResult()
        {
            // Style starts as an empty TextStyle so a format change with no children still carries
            // a style; ReadRunProperties replaces it for each child it reads.
            Style = new TextStyle();
        }
    }

    public sealed partial class ParagraphReadResult {
        /// <summary>
        /// Public fields, not properties, because ReadStyleProperties passes them directly as out
        /// arguments.
        /// </summary>
        public System.Nullable<int> firstNumber;

        public System.Nullable<int> secondNumber;

        /// <summary>
        /// Receives the style id from the nested paragraph property read.
        /// </summary>
        public string Text;

        public ParagraphReadResult()
        {
            // Properties starts empty so a list change without a matching child still returns a
            // usable object.
            Properties = new ParagraphProperties();
        }
    }
}
