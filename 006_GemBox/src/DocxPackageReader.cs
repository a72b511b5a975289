/// <summary>
/// Represents a DOCX loader.
/// </summary>
internal sealed partial class DocxPackageReader : DocumentReaderBase2
{
    /// <summary>
    /// The model that the Load and Read methods fill in. It is set once in the constructor and
    /// returned by GetDocument; it is never replaced.
    /// </summary>
    private readonly GemBox.Document.DocumentModel document;
    private readonly string partName;
    private readonly GemBox.Document.DocxLoadOptions loadOptions;
    /// <summary>
    /// Stays null until GetUnprocessedPart first runs. It maps each package part to the single
    /// ResourceEntry2 built for it, so a part reached both directly and through relationships still
    /// gets one entry. RegisterUnprocessedParts checks it for null before loading the missing
    /// payloads.
    /// </summary>
    private System.Collections.Generic.Dictionary<ResourceEntry, ResourceEntry2> unprocessedParts;

    /// <summary>
    /// loadOptions is dereferenced in the base-constructor call before any field is assigned, so a
    /// null loadOptions fails before this body runs. The base receives the fonts and the
    /// PreserveUnsupportedFeatures flag.
    /// </summary>
    public DocxPackageReader(FontCollection2 fonts, GemBox.Document.DocumentModel document, GemBox.Document.DocxLoadOptions loadOptions, string partName) : base(fonts, loadOptions.PreserveUnsupportedFeatures)
    {
        this.document = document;
        this.loadOptions = loadOptions;
        this.partName = partName;
    }

    /// <summary>
    /// The explicit cast passes a null from cjzm through unchanged. Every caller tests the registry
    /// for null and, when it is null, drops content it cannot map instead of recording it. An
    /// object of another type makes the cast throw InvalidCastException.
    /// </summary>
    private ResourceRegistry GetRegistry()
    {
        return (ResourceRegistry)this.buhu.GetDocumentModel().cjzm();
    }

    private GemBox.Document.DocumentModel GetDocument()
    {
        return this.document;
    }

    private ResourceEntry GetPackageParts()
    {
        return this.buhu.GetPackageParts();
    }

    private string GetPartName()
    {
        return this.partName;
    }

    private GemBox.Document.DocxLoadOptions GetLoadOptions()
    {
        return this.loadOptions;
    }

    /// <summary>
    /// Walks every entry from btmq().cvee() and every relationship of each entry from brdl(). It
    /// returns true at the first relationship whose family name starts with a fixed ResourceStrings
    /// prefix, compared case-insensitively under the invariant culture. It returns false when there
    /// are no entries or no relationship matches.
    /// </summary>
    private bool HasMatchingRelationship()
    {
        foreach (ResourceEntry item in this.btmq().cvee())
        {
            foreach (FontKey4 rel in item.brdl())
            {
                if (rel.GetFamilyName().StartsWith(ResourceStrings.GetString(-1864993781), true, System.Globalization.CultureInfo.InvariantCulture))
                    return true;
            }
        }
        return false;
    }

    private void LoadTheme()
    {
        // brdm is given two candidate names. A null or empty result means no part was found, and
        // the method returns without touching buhu.ImageIndexMap.
        string themePartName = this.GetPackageParts().brdm(new string[] { ResourceStrings.GetString(-1865394056), dje_zP2YSNE9S4FJJKEMP27MVSFSLB2KHZAVEXW_ejd.cunm.nse() });
        if (string.IsNullOrEmpty(themePartName))
            return;

        // The parsed theme is stored in buhu.ImageIndexMap, where ReadSettings later looks it up
        // to apply a locale setting. The theme therefore has to be loaded before the settings, or
        // that setting is skipped.
        this.buhu.ReadPart(themePartName, delegate (System.IO.Stream source)
        {
            this.buhu.ImageIndexMap = DocxPackageReader.ReadTheme(source);
        }, false);
    }

    private void LoadSourceLists()
    {
        // Unlike LoadTheme, a null result from brdm falls back to a fixed part name through ??. An
        // empty string is not replaced, because ?? only reacts to null.
        string sourceListsPartName = this.GetPackageParts().brdm(new string[] { ResourceStrings.GetString(-1865395371), PackagePartNames.zrc.nse() }) ?? ResourceStrings.GetString(-1864993686);

        this.buhu.ReadPart(sourceListsPartName, delegate (System.IO.Stream source)
        {
            // ReadSourceLists returns null when it found nothing, so cjzg can end up null rather
            // than holding an empty dictionary.
            this.GetDocument().cjzg = DocxPackageReader.ReadSourceLists(source);
        }, false);
    }

    /// <summary>
    /// The root element must have the expected name, or an InvalidOperationException naming the
    /// expected and the actual element is thrown. Only direct children with one fixed name and a
    /// key attribute are considered. Each of them contributes the value of its first child that has
    /// another fixed name.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>> ReadSourceLists(System.IO.Stream stream)
    {
        var list = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();

        ElementReader2.ReadWith(stream, delegate (ElementReader2 root)
        {
            if (root.GetName() != ResourceStrings.GetString(-1865398880))
                throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865398880), root.GetName()));

            using (SubtreeEnumerator items = root.ReadNext().Items())
            {
                while (items.MoveNext())
                {
                    ElementReader2 item = items.Current;
                    if (item.GetName() != ResourceStrings.GetString(-1865398723))
                        continue;

                    // Children without the key attribute are skipped. A repeated key is written
                    // through the indexer, so the later child replaces the earlier one.
                    string key = item[ResourceStrings.GetString(-1865257806)];
                    if (key == null)
                        continue;

                    using (SubtreeEnumerator children = item.ReadNext().Items())
                    {
                        while (children.MoveNext())
                        {
                            ElementReader2 child = children.Current;
                            if (child.GetName() != ResourceStrings.GetString(-1865398892))
                                continue;

                            // The break runs whether or not the value is null. A first matching
                            // child without the attribute therefore leaves the key unrecorded,
                            // even if later siblings carry a value.
                            string value = child[ResourceStrings.GetString(-1865397158)];
                            if (value != null)
                                list[key] = value.Split(Separators.CommaSeparator, System.StringSplitOptions.RemoveEmptyEntries);
                            break;
                        }
                    }
                }
            }
        });

        // An empty result is turned into null, which callers receive instead of an empty
        // dictionary.
        return list.Count > 0 ? list : null;
    }

    /// <summary>
    /// Builds three results from the theme XML: an ordered list of every color value that was
    /// attempted, a map from color element name to resolved color, and a font resolver. All three
    /// are packed into a StyleSheetContext. Only children of the root with one fixed name are
    /// searched, and within them one element kind supplies colors and another supplies fonts.
    /// </summary>
    private static StyleSheetContext ReadTheme(System.IO.Stream stream)
    {
        var schemeColors = new System.Collections.Generic.Dictionary<string, GemBox.Document.Color>();
        var colors = new System.Collections.Generic.List<GemBox.Document.Color>();
        LocalizedNameResolver fonts = null;

        ElementReader2.ReadWith(stream, delegate (ElementReader2 root)
        {
            if (root.GetName() != ResourceStrings.GetString(-1865394008))
                throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865394008), root.GetName()));

            using (SubtreeEnumerator items = root.ReadNext().Items())
            {
                while (items.MoveNext())
                {
                    ElementReader2 item = items.Current;
                    if (item.GetName() != ResourceStrings.GetString(-1864993016))
                        continue;

                    using (SubtreeEnumerator elements = item.ReadNext().Items())
                    {
                        while (elements.MoveNext())
                        {
                            ElementReader2 element = elements.Current;
                            string elementName = element.GetName();

                            if (elementName == ResourceStrings.GetString(-1864992924))
                            {
                                using (SubtreeEnumerator colorElements = element.ReadNext().Items())
                                {
                                    while (colorElements.MoveNext())
                                    {
                                        ElementReader2 colorElement = colorElements.Current;
                                        string colorName = colorElement.GetName();

                                        // Each color element's value children are tried in order.
                                        // Every attempt appends to colors, and an unresolved
                                        // attempt appends Color.cjob. The first value that
                                        // resolves is stored under the element's name and ends the
                                        // loop. An element whose first value fails and whose
                                        // second succeeds therefore adds two list entries, and an
                                        // element with no value children adds none.
                                        using (SubtreeEnumerator values = colorElement.ReadNext().Items())
                                        {
                                            while (values.MoveNext())
                                            {
                                                // ReadColorValue receives schemeColors as it has
                                                // been filled so far, that is, only with the
                                                // elements read earlier in this loop.
                                                GemBox.Document.Color? color = HtmlStyleConverter.ReadColorValue(values.Current, schemeColors);
                                                colors.Add(color.HasValue ? color.GetValueOrDefault() : GemBox.Document.Color.cjob);
                                                if (color.HasValue)
                                                {
                                                    schemeColors[colorName] = color.Value;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Four alias pairs follow. Each copies an existing color to a
                                // second key only when that key is still absent, so a color read
                                // directly from the theme always wins over the copy. If neither
                                // key of a pair exists, nothing is added.
                                GemBox.Document.Color fallbackColor;
                                if (!schemeColors.ContainsKey(ResourceStrings.GetString(-1864992957)) && schemeColors.TryGetValue(ResourceStrings.GetString(-1864992951), out fallbackColor))
                                    schemeColors.Add(ResourceStrings.GetString(-1864992957), fallbackColor);
                                if (!schemeColors.ContainsKey(ResourceStrings.GetString(-1864992833)) && schemeColors.TryGetValue(ResourceStrings.GetString(-1864992859), out fallbackColor))
                                    schemeColors.Add(ResourceStrings.GetString(-1864992833), fallbackColor);
                                if (!schemeColors.ContainsKey(ResourceStrings.GetString(-1864992853)) && schemeColors.TryGetValue(ResourceStrings.GetString(-1864992879), out fallbackColor))
                                    schemeColors.Add(ResourceStrings.GetString(-1864992853), fallbackColor);
                                if (!schemeColors.ContainsKey(ResourceStrings.GetString(-1864992889)) && schemeColors.TryGetValue(ResourceStrings.GetString(-1864992883), out fallbackColor))
                                    schemeColors.Add(ResourceStrings.GetString(-1864992889), fallbackColor);

                                // Named colors from ValueConverters fill only the keys the theme
                                // left unset. These fallbacks, like the aliases above, are added
                                // only when the color element is present.
                                foreach (System.Collections.Generic.KeyValuePair<string, GemBox.Document.Color> keyValuePair in ValueConverters.NamedColors)
                                {
                                    if (!schemeColors.ContainsKey(keyValuePair.Key))
                                        schemeColors.Add(keyValuePair.Key, keyValuePair.Value);
                                }
                            }
                            else if (elementName == ResourceStrings.GetString(-1864992940))
                            {
                                // All six names and both maps start as null. If the major or the
                                // minor child is missing, the nulls for that group reach the
                                // LocalizedNameResolver unchanged.
                                string majorLatinFont = null;
                                string majorEaFont = null;
                                string majorCsFont = null;
                                string minorLatinFont = null;
                                string minorEaFont = null;
                                string minorCsFont = null;
                                System.Collections.Generic.Dictionary<string, string> majorFonts = null;
                                System.Collections.Generic.Dictionary<string, string> minorFonts = null;

                                using (SubtreeEnumerator fontElements = element.ReadNext().Items())
                                {
                                    while (fontElements.MoveNext())
                                    {
                                        ElementReader2 fontElement = fontElements.Current;
                                        string fontElementName = fontElement.GetName();

                                        if (fontElementName == ResourceStrings.GetString(-1864992781))
                                            DocxPackageReader.ReadFonts(fontElement, out majorLatinFont, out majorEaFont, out majorCsFont, out majorFonts);
                                        else if (fontElementName == ResourceStrings.GetString(-1864992797))
                                            DocxPackageReader.ReadFonts(fontElement, out minorLatinFont, out minorEaFont, out minorCsFont, out minorFonts);
                                    }
                                }

                                // If more than one font element appears, each replaces fonts, so
                                // the last one wins.
                                fonts = new LocalizedNameResolver(majorLatinFont, majorEaFont, majorCsFont, majorFonts, minorLatinFont, minorEaFont, minorCsFont, minorFonts);
                            }
                        }
                    }
                }
            }
        });

        // fonts is null when the theme had no font element, and that null is passed to cbyj.
        var theme = new StyleSheetContext();
        theme.cbyf(colors);
        theme.cbyh(schemeColors);
        theme.cbyj(fonts);
        return theme;
    }

    /// <summary>
    /// All out values start as null, and the script map is created empty with a case-insensitive,
    /// invariant-culture comparer. Three kinds of child set the latin, ea and cs names from the
    /// same attribute, and a repeated kind overwrites the earlier one. Children of a fourth kind
    /// add a script-to-font entry.
    /// </summary>
    private static void ReadFonts(ElementReader2 reader, out string latinFont, out string eaFont, out string csFont, out System.Collections.Generic.Dictionary<string, string> fonts)
    {
        string childName = null;

        csFont = eaFont = latinFont = null;

        fonts = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);

        using (SubtreeEnumerator children = reader.ReadNext().Items())
        {
            while (children.MoveNext())
            {
                ElementReader2 child = children.Current;
                childName = child.GetName();

                if (childName == ResourceStrings.GetString(-1864993728))
                    latinFont = child[ResourceStrings.GetString(-1864993605)];
                else if (childName == ResourceStrings.GetString(-1864993612))
                    eaFont = child[ResourceStrings.GetString(-1864993605)];
                else if (childName == ResourceStrings.GetString(-1865397095))
                    csFont = child[ResourceStrings.GetString(-1864993605)];
                else if (childName == ResourceStrings.GetString(-1865398723))
                {
                    string script = child[ResourceStrings.GetString(-1865341641)];
                    // Only the first font listed for a script is kept. Because of the
                    // case-insensitive comparer, a later entry differing only in letter case is
                    // ignored too.
                    if (!fonts.ContainsKey(script))
                        fonts.Add(script, child[ResourceStrings.GetString(-1864993605)]);
                }
            }
        }
    }

    private void LoadBuiltInProperties()
    {
        // The bool from TryLoadPart is ignored, so a missing core-properties part just leaves
        // BuiltIn as it was.
        this.TryLoadPart(ResourceStrings.GetString(-1864993620), new System.Action<System.IO.Stream>(this.ReadBuiltInPropertiesPart));
    }

    /// <summary>
    /// Each child element name is mapped by ParseBuiltInDocumentProperty. A recognised name stores
    /// the element's text, or an empty string, overwriting any earlier value. An unrecognised
    /// element is passed whole to registry.AddTag, or dropped when there is no registry.
    /// </summary>
    private void ReadBuiltInProperties(ElementReader2 reader, GemBox.Document.BuiltInDocumentPropertiesDictionary properties)
    {
        ResourceRegistry registry = this.GetRegistry();

        using (SubtreeEnumerator items = reader.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 item = items.Current;
                GemBox.Document.BuiltInDocumentProperty? property = DocumentEnumMapper.ParseBuiltInDocumentProperty(item.GetName());
                if (property.HasValue)
                    properties[property.Value] = item.ReadTextOrEmpty();
                else if (registry != null)
                    registry.AddTag(item.ReadAllText());
            }
        }
    }

    private void LoadExtendedProperties()
    {
        this.TryLoadPart(ResourceStrings.GetString(-1864993661), delegate (System.IO.Stream source)
        {
            ElementReader2.ReadWith(source, new System.Action<ElementReader2>(this.ReadExtendedPropertiesRoot));
        });
    }

    /// <summary>
    /// Works like ReadBuiltInProperties but maps names with ParseExtendedDocumentProperty and sends
    /// unknown elements to AddKeyword. Both methods write into the same BuiltIn dictionary, so if
    /// both map to one property, the part read later wins.
    /// </summary>
    private void ReadExtendedProperties(ElementReader2 reader, GemBox.Document.BuiltInDocumentPropertiesDictionary properties)
    {
        ResourceRegistry registry = this.GetRegistry();

        using (SubtreeEnumerator items = reader.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 item = items.Current;
                GemBox.Document.BuiltInDocumentProperty? property = DocumentEnumMapper.ParseExtendedDocumentProperty(item.GetName());
                if (property.HasValue)
                    properties[property.Value] = item.ReadTextOrEmpty();
                else if (registry != null)
                    registry.AddKeyword(item.ReadAllText());
            }
        }
    }

    private void LoadCustomProperties()
    {
        this.TryLoadPart(ResourceStrings.GetString(-1864993541), delegate (System.IO.Stream source)
        {
            ElementReader2.ReadWith(source, new System.Action<ElementReader2>(this.ReadCustomPropertiesRoot));
        });
    }

    /// <summary>
    /// The key attribute of each item is used as read. A linked source is recorded only when
    /// non-empty. Every value child is parsed by its element name, and only non-null results are
    /// added under the item's key.
    /// </summary>
    private static void ReadCustomProperties(ElementReader2 reader, GemBox.Document.CustomDocumentPropertiesDictionary properties)
    {
        using (SubtreeEnumerator items = reader.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 item = items.Current;
                string key = item[ResourceStrings.GetString(-1865257806)];
                string linkedSource = item[ResourceStrings.GetString(-1864993584)];
                if (!string.IsNullOrEmpty(linkedSource))
                    properties.LinkedSources[key] = linkedSource;

                using (SubtreeEnumerator values = item.ReadNext().Items())
                {
                    while (values.MoveNext())
                    {
                        ElementReader2 valueItem = values.Current;
                        object value = DocumentEnumMapper.ParseValueByName(valueItem.GetName(), valueItem.ReadTextOrEmpty());
                        if (value != null)
                            properties.Add(key, value);
                    }
                }
            }
        }
    }

    private void LoadSettings()
    {
        // The relationships are gathered before the settings are read because ReadSettings removes
        // the attached-template relationship from this list. Whatever remains afterwards is
        // registered as attachments.
        System.Collections.Generic.List<FontKey4> relationships = this.GetSettingsRelationships();
        ResourceRegistry registry = this.GetRegistry();
        GemBox.Document.DocumentModel model = this.GetDocument();

        if (!this.TryLoadPart(ResourceStrings.GetString(-1864993585), delegate (System.IO.Stream source)
        {
            ElementReader2.ReadWith(source, delegate (ElementReader2 root)
            {
                this.ReadSettings(root, model, relationships, registry);
            });
        }))
        {
            // Backward compatibility for documents without the settings part.
            model.Settings.CompatibilityMode = 12;
        }

        // Attachments are recorded only when a registry exists. Without one, the relationships are
        // discarded.
        if (registry != null)
        {
            foreach (FontKey4 relationship in relationships)
                registry.AddAttachment(relationship);
        }
    }

    /// <summary>
    /// The root name is checked first and a mismatch throws InvalidOperationException. Each child
    /// is dispatched by its element name, and two names are skipped outright. A child that no
    /// branch recognises is passed as raw text to registry.AddAlias, or dropped when there is no
    /// registry.
    /// </summary>
    private void ReadSettings(ElementReader2 root, GemBox.Document.DocumentModel model, System.Collections.Generic.List<FontKey4> relationships, ResourceRegistry registry)
    {
        if (root.GetName() != ResourceStrings.GetString(-1865394882))
            throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865394882), root.GetName()));

        using (SubtreeEnumerator items = root.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 setting = items.Current;
                string name = setting.GetName();

                if (name == ResourceStrings.GetString(-1864993385) || name == ResourceStrings.GetString(-1864993263))
                    continue;

                if (name == ResourceStrings.GetString(-1864992813))
                {
                    DocxPackageReader.ReadWriteProtection(setting, model.WriteProtection);
                }
                else if (name == ResourceStrings.GetString(-1865169198))
                {
                    // Only the one attribute is read. ParseViewType decides what an absent or
                    // unknown value becomes.
                    model.ViewOptions.ViewType = DocumentEnumMapper.ParseViewType(setting[ResourceStrings.GetString(-1865397158)]);
                }
                else if (name == ResourceStrings.GetString(-1865408132))
                {
                    // The parsed number is multiplied by 100 and truncated by the int cast. For
                    // example, 1.25 becomes 125 and 1.234 becomes 123. Results outside 10 to 500
                    // are ignored, which keeps the previous zoom. A result of 100 from acpm would
                    // give 10000, which is rejected.
                    int zoom = (int)(DocumentEnumMapper.acpm(setting[ResourceStrings.GetString(-1865263546)], 100d) * 100d);
                    if (zoom >= 10 && zoom <= 500)
                        model.ViewOptions.Zoom = zoom;
                }
                else if (name == ResourceStrings.GetString(-1865408166))
                {
                    // The on/off settings below all read their attribute through cpgk with true as
                    // the second argument, and write the result to the matching setting.
                    model.Settings.MirrorPageMargins = setting.cpgk(ResourceStrings.GetString(-1865397158), true);
                }
                else if (name == ResourceStrings.GetString(-1864993134))
                {
                    model.Settings.ckdn(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1864993033))
                {
                    model.Settings.ckdp(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1864993066))
                {
                    model.Settings.ckdr(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865408452))
                {
                    model.Settings.ckdj(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1865408074))
                {
                    string templateId = setting[ResourceStrings.GetString(-1865399963)];
                    // Enumerable.First throws InvalidOperationException when no relationship has
                    // the referenced id, which aborts reading the settings. The matched
                    // relationship is removed so LoadSettings does not also register it as an
                    // attachment.
                    FontKey4 template = System.Linq.Enumerable.First(relationships, relationship => relationship.GetBaseName() == templateId);
                    model.Settings.AttachedTemplate = template.GetVariant();
                    relationships.Remove(template);
                }
                else if (name == ResourceStrings.GetString(-1864993490))
                {
                    model.Settings.UpdateStylesOnOpen = setting.cpgk(ResourceStrings.GetString(-1865397158), true);
                }
                else if (name == ResourceStrings.GetString(-1864993507))
                {
                    model.Settings.TrackRevisions = setting.cpgk(ResourceStrings.GetString(-1865397158), true);
                }
                else if (name == ResourceStrings.GetString(-1865410018))
                {
                    model.Protection = DocxPackageReader.ReadDocumentProtection(setting);
                }
                else if (name == ResourceStrings.GetString(-1865408378))
                {
                    model.Settings.DefaultTabStop = DocumentEnumMapper.ParsePoints(setting[ResourceStrings.GetString(-1865397158)], GemBox.Document.LengthUnit.Twip);
                }
                else if (name == ResourceStrings.GetString(-1865408060))
                {
                    // This value is stored on buhu through SetIsFlagged rather than on the model.
                    this.buhu.SetIsFlagged(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1864993425))
                {
                    model.Settings.BookFoldPrintingReverse = setting.cpgk(ResourceStrings.GetString(-1865397158), true);
                }
                else if (name == ResourceStrings.GetString(-1864993483))
                {
                    bool bookFoldPrinting;
                    // Unlike the cpgk settings, an absent or unparsable attribute is handled here
                    // explicitly and gives true.
                    if (!setting.TryGetAttribute<bool>(ResourceStrings.GetString(-1865397158), out bookFoldPrinting))
                        bookFoldPrinting = true;
                    model.Settings.BookFoldPrinting = bookFoldPrinting;
                }
                else if (name == ResourceStrings.GetString(-1864993164))
                {
                    // cpgl is given 0 as its second argument for the sheet count.
                    model.Settings.BookFoldPrintingSheets = setting.cpgl(ResourceStrings.GetString(-1865397158), 0);
                }
                else if (name == ResourceStrings.GetString(-1865406711))
                {
                    // The stored value is the negation of what cpgk returns.
                    model.Settings.ckdh(!setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                }
                else if (name == ResourceStrings.GetString(-1864993206))
                {
                    model.Settings.TwoPagesOnOne = setting.cpgk(ResourceStrings.GetString(-1865397158), true);
                }
                else if (name == ResourceStrings.GetString(-1865406651))
                {
                    this.ReadCompatibilitySettings(setting);
                }
                else if (name == ResourceStrings.GetString(-1864993467))
                {
                    this.ReadVariables(setting);
                }
                else if (name == ResourceStrings.GetString(-1865407491))
                {
                    // The same helper handles both note kinds, and only the settings object and
                    // the last flag differ.
                    DocxPackageReader.bujs(setting, this.GetDocument().Settings.Footnote, true);
                }
                else if (name == ResourceStrings.GetString(-1864993353))
                {
                    DocxPackageReader.bujs(setting, this.GetDocument().Settings.Endnote, false);
                }
                else if (name == ResourceStrings.GetString(-1864992819))
                {
                    // The mere presence of this element turns automatic hyphenation on, and no
                    // attribute is read.
                    model.HyphenationOptions.AutoHyphenation = true;
                }
                else if (name == ResourceStrings.GetString(-1864993193))
                {
                    model.HyphenationOptions.cldz = setting.cpgl(ResourceStrings.GetString(-1865397158), 0);
                }
                else if (name == ResourceStrings.GetString(-1864993241))
                {
                    model.HyphenationOptions.clea = DocumentEnumMapper.ParsePoints(setting[ResourceStrings.GetString(-1865397158)], GemBox.Document.LengthUnit.Twip);
                }
                else if (name == ResourceStrings.GetString(-1864993528))
                {
                    // The mere presence of this element turns HyphenateCaps off.
                    model.HyphenationOptions.HyphenateCaps = false;
                }
                else if (name == ResourceStrings.GetString(-1864993114))
                {
                    // This is skipped when no theme was loaded, because ImageIndexMap is still
                    // null. Three attributes are passed to SetLocale.
                    if (this.buhu.ImageIndexMap != null)
                        this.buhu.ImageIndexMap.cbyi().SetLocale(setting[ResourceStrings.GetString(-1865397158)], setting[ResourceStrings.GetString(-1865399731)], setting[ResourceStrings.GetString(-1865401829)]);
                }
                else if (name == ResourceStrings.GetString(-1864993369))
                {
                    // The raw mail-merge XML is kept only when a registry exists, even though it
                    // is stored on the model.
                    if (registry != null)
                        model.Settings.MailMerge.clnb(setting.ReadAllText());
                }
                else if (registry != null)
                {
                    registry.AddAlias(setting.ReadAllText());
                }
            }
        }
    }

    /// <summary>
    /// Each compatibility child is first turned into its raw text and then parsed again from that
    /// string. This keeps the original XML at hand, so any child that no branch handles can be sent
    /// to registry.AddCategory unchanged.
    /// </summary>
    private void ReadCompatibilitySettings(ElementReader2 reader)
    {
        ResourceRegistry registry = this.GetRegistry();

        using (SubtreeEnumerator items = reader.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                string settingXml = items.Current.ReadAllText();

                ElementReader2.ReadWith(settingXml, delegate (ElementReader2 setting)
                {
                    bool handled = false;
                    string name = setting.GetName();
                    GemBox.Document.DocumentModel model = this.GetDocument();

                    if (name == ResourceStrings.GetString(-1864993381))
                    {
                        model.Settings.cked(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                        handled = true;
                    }
                    else if (name == ResourceStrings.GetString(-1865406863))
                    {
                        model.Settings.DoNotExpandShiftReturn = setting.cpgk(ResourceStrings.GetString(-1865397158), true);
                        handled = true;
                    }
                    else if (name == ResourceStrings.GetString(-1865406945))
                    {
                        model.Settings.ckdz(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                        handled = true;
                    }
                    else if (name == ResourceStrings.GetString(-1864993399))
                    {
                        model.Settings.ckeb(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                        handled = true;
                    }
                    else if (name == ResourceStrings.GetString(-1865409549))
                    {
                        int compatibilityMode;
                        // The compatibility mode is taken only when both the name and the
                        // namespace-style attribute equal fixed strings and the value parses as an
                        // invariant integer. For example, "15" gives 15, while "abc" leaves
                        // handled false, so the XML goes to the registry instead.
                        if (setting[ResourceStrings.GetString(-1865257806)] == ResourceStrings.GetString(-1865409553) &&
                            setting[ResourceStrings.GetString(-1865409593)] == ResourceStrings.GetString(-1865409587) &&
                            int.TryParse(setting[ResourceStrings.GetString(-1865397158)], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out compatibilityMode))
                        {
                            model.Settings.CompatibilityMode = compatibilityMode;
                            handled = true;
                        }
                    }
                    else if (name == ResourceStrings.GetString(-1865409748))
                    {
                        model.Settings.ckdv(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                        handled = true;
                    }
                    else if (name == ResourceStrings.GetString(-1865406499))
                    {
                        model.Settings.ckdx(setting.cpgk(ResourceStrings.GetString(-1865397158), true));
                        handled = true;
                    }

                    // Handled children are not recorded. Unhandled ones are lost when there is no
                    // registry.
                    if (!handled && registry != null)
                        registry.AddCategory(settingXml);
                });
            }
        }
    }

    /// <summary>
    /// Each child adds a variable from its name and value attributes through the indexer, so a
    /// repeated name keeps the last value.
    /// </summary>
    private void ReadVariables(ElementReader2 reader)
    {
        GemBox.Document.VariablesDictionary variables = this.GetDocument().Variables;

        using (SubtreeEnumerator items = reader.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 item = items.Current;
                variables[item[ResourceStrings.GetString(-1865257806)]] = item[ResourceStrings.GetString(-1865397158)];
            }
        }
    }

    /// <summary>
    /// Returns a new list of the parts related to the settings part. LoadSettings hands it to
    /// ReadSettings, which may remove the template entry.
    /// </summary>
    private System.Collections.Generic.List<FontKey4> GetSettingsRelationships()
    {
        var relationships = new System.Collections.Generic.List<FontKey4>();
        this.buhu.AppendRelatedParts(ResourceStrings.GetString(-1864993585), relationships);
        return relationships;
    }

    /// <summary>
    /// ReadOnlyRecommended is read with false as the fallback. Collection stops as soon as cnoq is
    /// null or empty after cnor. Otherwise, each of the 11 listed attributes with a non-empty value
    /// is copied into the dictionary passed to cnov.
    /// </summary>
    private static void ReadWriteProtection(ElementReader2 reader, GemBox.Document.WriteProtection protection)
    {
        protection.ReadOnlyRecommended = reader.cpgk(ResourceStrings.GetString(-1864996058), false);

        protection.cnor(reader[ResourceStrings.GetString(-1865409859)]);
        if (string.IsNullOrEmpty(protection.cnoq()))
            return;

        var cryptoAttributes = new System.Collections.Generic.Dictionary<string, string>();
        foreach (string propertyName in new string[]
            {
                ResourceStrings.GetString(-1865331657),
                ResourceStrings.GetString(-1865331236),
                ResourceStrings.GetString(-1865409977),
                ResourceStrings.GetString(-1865409909),
                ResourceStrings.GetString(-1865409886),
                ResourceStrings.GetString(-1865331656),
                ResourceStrings.GetString(-1865409821),
                ResourceStrings.GetString(-1865331597),
                ResourceStrings.GetString(-1865331692),
                ResourceStrings.GetString(-1865410254),
                ResourceStrings.GetString(-1865409843)
            })
        {
            string propertyValue = reader[propertyName];
            if (!string.IsNullOrEmpty(propertyValue))
                cryptoAttributes.Add(propertyName, propertyValue);
        }

        protection.cnov(cryptoAttributes);
    }

    /// <summary>
    /// A new DocumentProtection is built on each call and replaces model.Protection. The two flags
    /// are read with false and true as their fallbacks, and the restriction type is parsed from its
    /// attribute.
    /// </summary>
    private static GemBox.Document.DocumentProtection ReadDocumentProtection(ElementReader2 reader)
    {
        var value = new GemBox.Document.DocumentProtection
        {
            LimitFormatting = reader.cpgk(ResourceStrings.GetString(-1865409931), false),
            EnforceEditingRestriction = reader.cpgk(ResourceStrings.GetString(-1865409948), true),
            EditingRestriction = DocumentEnumMapper.ParseEditingRestrictionType(reader[ResourceStrings.GetString(-1865409966)]),
        };

        value.ckbs(DocxPackageReader.ReadProtectionAttributes(reader));

        return value;
    }

    /// <summary>
    /// The accepted names are the 11 that ReadWriteProtection copies plus the one it passes to
    /// cnor, 12 in all.
    /// </summary>
    private static GemBox.Document.DocumentProtection.kiy ReadProtectionAttributes(ElementReader2 reader)
    {
        string[] protectionAttributeNames = new string[]
        {
            ResourceStrings.GetString(-1865331657),
            ResourceStrings.GetString(-1865331236),
            ResourceStrings.GetString(-1865409977),
            ResourceStrings.GetString(-1865409909),
            ResourceStrings.GetString(-1865409886),
            ResourceStrings.GetString(-1865331656),
            ResourceStrings.GetString(-1865409821),
            ResourceStrings.GetString(-1865331597),
            ResourceStrings.GetString(-1865331692),
            ResourceStrings.GetString(-1865410254),
            ResourceStrings.GetString(-1865409843),
            ResourceStrings.GetString(-1865409859)
        };

        // The result is created only when the first accepted attribute is found. The method
        // therefore returns null when the element has none, and ckbs receives that null.
        GemBox.Document.DocumentProtection.kiy temp = null;

        AttributeSource.AttributeEnumerator2 attributes = reader.GetAttributes().aszo();
        try
        {
            while (attributes.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<string, string> current = attributes.Current;
                // When an attribute name starts with a fixed ResourceStrings prefix, its first two
                // characters are removed before the name is compared with the list.
                string key = current.Key.StartsWith(ResourceStrings.GetString(-1864991509), System.StringComparison.Ordinal) ? current.Key.Substring(2) : current.Key;

                if (System.Array.IndexOf(protectionAttributeNames, key) < 0)
                    continue;

                (temp ?? (temp = new GemBox.Document.DocumentProtection.kiy()))[key] = current.Value;
            }
        }
        finally
        {
            // The enumerator is not in a using block, so it is disposed here in the finally, even
            // when reading an attribute throws.
            attributes.Dispose();
        }

        return temp;
    }

    internal static void CheckEvaluationLimit(GemBox.Document.DocumentModel model)
    {
        // Throws a plain Exception with a fixed message when ComponentInfo.cjqg.Value is true and
        // both comparisons on cjyg and cjyh hold. Otherwise it returns without effect.
        if (GemBox.Document.ComponentInfo.cjqg.Value && model.cjyg - model.cjyh + 20 != 170 && model.cjyh <= model.cjyg * 3 * 22)
            throw new System.Exception(ResourceStrings.GetString(-1864996076));
    }

    private void LoadBackground()
    {
        // The file name is taken from the resolved path and passed to the writer calls below,
        // which identify the part by it.
        string documentPartName = this.btmq().brdm(new string[] { ResourceStrings.GetString(-1865393295), PackagePartNames.zra.nse() });
        string documentFileName = System.IO.Path.GetFileName(documentPartName);

        this.TryLoadPart(documentPartName, delegate (System.IO.Stream source)
        {
            ElementReader2.ReadWith(source, delegate (ElementReader2 root)
            {
                // A root with the wrong name throws InvalidOperationException, and the background
                // is then never applied.
                if (root.GetName() != ResourceStrings.GetString(-1865394417))
                    throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865394417), root.GetName()));

                GemBox.Document.Drawing.Brush background = null;
                // One writer is shared by the background and the second element kind, so whatever
                // one of them leaves on it is visible to the other.
                var writer = new SectionHeaderWriter(this.buhu, this.buhv);

                using (SubtreeEnumerator items = root.ReadNext().Items())
                {
                    while (items.MoveNext())
                    {
                        ElementReader2 item = items.Current;
                        string name = item.GetName();

                        if (name == ResourceStrings.GetString(-1865343571))
                        {
                            writer.AddWarning(documentFileName);
                            background = this.ReadBackgroundBrush(item, writer);
                        }
                        else if (name == ResourceStrings.GetString(-1865404068))
                        {
                            writer.Import2(item, documentFileName);
                            // The document's default formats, view options and write protection
                            // are replaced from writer.avre only when the writer reports
                            // lastBlockFilled as false and avre exists.
                            if (!writer.lastBlockFilled && writer.avre != null)
                            {
                                this.GetDocument().DefaultCharacterFormat = writer.avre.avwm();
                                this.GetDocument().DefaultParagraphFormat = writer.avre.avwo();
                                this.GetDocument().ViewOptions = writer.avre.avwq();
                                this.GetDocument().WriteProtection = writer.avre.avws();
                            }
                        }
                    }
                }

                // Both a null brush and an empty brush are skipped.
                if (background?.IsEmpty == false)
                {
                    GemBox.Document.DocumentModel model = this.GetDocument();
                    // When no section exists, one is created so the background has a page setup to
                    // attach to. Otherwise it goes to the first section only.
                    if (model.Sections.Count == 0)
                        model.Sections.Add(new GemBox.Document.Section(model));
                    model.Sections[0].PageSetup.czeh = background;
                }
            });
        });
    }

    /// <summary>
    /// Returns null for null text and for any exception. A named color from
    /// ValueConverters.TryGetColor is tried first, and only then DocumentEnumMapper.ParseColor.
    /// </summary>
    private static GemBox.Document.Color? TryParseColor(string text)
    {
        GemBox.Document.Color value;
        try
        {
            if (text == null)
                return null;

            if (!ValueConverters.TryGetColor(text, out value))
                value = DocumentEnumMapper.ParseColor(text, true);

            return new GemBox.Document.Color?(value);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// The fallback solid color is parsed with ParseColor directly rather than through
    /// TryParseColor. Only one kind of child element can produce a pattern brush, and all other
    /// children, plus any fill that yields none, are appended as raw text to the registry
    /// description.
    /// </summary>
    private GemBox.Document.Drawing.Brush ReadBackgroundBrush(ElementReader2 reader, SectionHeaderWriter writer)
    {
        var foreColor = DocumentEnumMapper.ParseColor(reader[ResourceStrings.GetString(-1865397162)], true);

        var registry = this.GetRegistry();
        GemBox.Document.Drawing.Brush temp = null;

        using (SubtreeEnumerator items = reader.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 item = items.Current;

                if (item.GetName() == ResourceStrings.GetString(-1865343571))
                {
                    // The fill child is turned into its raw text and parsed again, so the same
                    // text can be appended to the registry when no pattern is found.
                    string fillXml = item.ReadAllText();
                    using (var attributeSource = new AttributeSource(fillXml, false))
                    {
                        attributeSource.aszh();
                        var fill = new ElementReader2(attributeSource);
                        GemBox.Document.Color? defaultColor = DocxPackageReader.TryParseColor(fill[ResourceStrings.GetString(-1865411998)]);

                        using (SubtreeEnumerator children = fill.ReadNext().Items())
                        {
                            while (children.MoveNext())
                            {
                                ElementReader2 child = children.Current;
                                // Only children of one fixed name whose type attribute equals one
                                // fixed value build a brush. If several qualify, the last one
                                // wins.
                                if (child.GetName() != ResourceStrings.GetString(-1865404444) || child[ResourceStrings.GetString(-1865214328)] != ResourceStrings.GetString(-1865412517))
                                    continue;

                                GemBox.Document.Color? backColor = DocxPackageReader.TryParseColor(child[ResourceStrings.GetString(-1865397162)]);
                                // The base color comes from the child's own attribute, then the
                                // fill's default attribute, then white. For example, with no child
                                // color and no fill default, the result is White.
                                GemBox.Document.Color baseColor = backColor ?? defaultColor ?? GemBox.Document.Color.White;

                                GemBox.Document.Color? otherColor = DocxPackageReader.TryParseColor(child[ResourceStrings.GetString(-1865412014)]);
                                GemBox.Document.Color valueColor = otherColor.HasValue ? otherColor.GetValueOrDefault() : GemBox.Document.Color.White;

                                temp = new GemBox.Document.Drawing.PatternBrush(writer.LoadContent(child[ResourceStrings.GetString(-1865399963)]), baseColor, valueColor);
                            }
                        }

                        // The raw fill XML is kept only when no pattern brush was built from any
                        // fill seen so far, and only when a registry exists.
                        if (temp == null && registry != null)
                            registry.SetDescription(registry.GetDescription() + fillXml);
                    }
                }
                else if (registry != null)
                {
                    registry.SetDescription(registry.GetDescription() + item.ReadAllText());
                }
            }
        }

        // With no pattern brush, a SolidColorBrush in the fore color is returned, so the result is
        // never null.
        return temp ?? new GemBox.Document.Drawing.SolidColorBrush { Color = foreColor };
    }

    /// <summary>
    /// Bookmarks missing either their start or their end are gathered in a separate list and
    /// removed afterwards, because removing them while enumerating document.Bookmarks would change
    /// the collection under its own enumerator.
    /// </summary>
    private void RemoveIncompleteBookmarks()
    {
        var document = this.GetDocument();

        var removedBookmarkList = new System.Collections.Generic.List<GemBox.Document.Bookmark>();

        foreach (var bookmark in document.Bookmarks)
        {
            if (bookmark.Start == null || bookmark.End == null)
                removedBookmarkList.Add(bookmark);
        }

        foreach (var bookmark in removedBookmarkList)
            document.Bookmarks.Remove(bookmark);
    }

    /// <summary>
    /// Passes straight through to buhu.TryReadPart, returning its result and giving the part's
    /// stream to read.
    /// </summary>
    private bool TryLoadPart(string name, System.Action<System.IO.Stream> read)
    {
        return this.buhu.TryReadPart(name, read);
    }

    /// <summary>
    /// Only Footnote and Endnote are accepted. Any other NoteType throws ArgumentException before a
    /// part is read. Location is taken from Settings at call time, so it reflects the settings only
    /// if they were loaded earlier.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, GemBox.Document.Note> LoadNotes(GemBox.Document.NoteType noteType)
    {
        var reader = new NoteReader();
        reader.Owner = this;
        reader.NoteType = noteType;
        reader.Notes = null;

        string notesPartName;

        switch (reader.NoteType)
        {
            case GemBox.Document.NoteType.Footnote:
                notesPartName = ResourceStrings.GetString(-1864996071);
                reader.RootName = ResourceStrings.GetString(-1865399201);
                reader.Location = this.GetDocument().Settings.Footnote.czee;
                break;
            case GemBox.Document.NoteType.Endnote:
                notesPartName = ResourceStrings.GetString(-1864995969);
                reader.RootName = ResourceStrings.GetString(-1865398935);
                reader.Location = this.GetDocument().Settings.Endnote.czee;
                break;
            default:
                throw new System.ArgumentException(ResourceStrings.GetString(-1864996010), ResourceStrings.GetString(-1864996019));
        }

        this.TryLoadPart(notesPartName, new System.Action<System.IO.Stream>(reader.ReadPart));

        // Both a null Notes and an empty one count as no notes, so callers get null and never an
        // empty dictionary.
        if (!(reader.Notes?.Count > 0))
            return null;

        return reader.Notes;
    }

    /// <summary>
    /// The root of this part goes to ReadSettingsSnapshotsRoot, which stores the result on the
    /// document model from buhu.
    /// </summary>
    private void LoadSettingsSnapshots()
    {
        this.buhu.ReadPart(ResourceStrings.GetString(-1864995918), delegate (System.IO.Stream source)
        {
            ElementReader2.ReadWith(source, new System.Action<ElementReader2>(this.ReadSettingsSnapshotsRoot));
        }, false);
    }

    /// <summary>
    /// Each snapshot keeps the raw text of its two known child kinds and then parses that text for
    /// the font name or the language values. A snapshot is added to ogc() even when neither child
    /// is present.
    /// </summary>
    private static void ReadSettingsSnapshot(ElementReader2 reader, ku snapshots)
    {
        var snapshot = new SettingsSnapshot();

        using (SubtreeEnumerator items = reader.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 item = items.Current;
                string name = item.GetName();

                if (name == ResourceStrings.GetString(-1865401430))
                {
                    snapshot.SetFontFamily(item.ReadAllText());
                    DocxPackageReader.ReadFontNames(snapshot.GetFontFamily(), snapshot);
                }
                else if (name == ResourceStrings.GetString(-1865401805))
                {
                    snapshot.SetFontStyle(item.ReadAllText());
                    DocxPackageReader.ReadLanguageSettings(snapshot.GetFontStyle(), snapshot);
                }
            }
        }

        snapshots.ogc().Add(snapshot);
    }

    /// <summary>
    /// Every child with the fixed name calls SetFontName, so the last one wins.
    /// </summary>
    private static void ReadFontNames(string xml, SettingsSnapshot snapshot)
    {
        ElementReader2.ReadWith(xml, delegate (ElementReader2 root)
        {
            using (SubtreeEnumerator children = root.ReadNext().Items())
            {
                while (children.MoveNext())
                {
                    ElementReader2 child = children.Current;
                    if (child.GetName() == ResourceStrings.GetString(-1865257806))
                        snapshot.SetFontName(child[ResourceStrings.GetString(-1865397158)]);
                }
            }
        });
    }

    /// <summary>
    /// Only the first matching child of the first matching item is read, because the return leaves
    /// the whole delegate. Later items and their children are ignored.
    /// </summary>
    private static void ReadLanguageSettings(string xml, SettingsSnapshot snapshot)
    {
        ElementReader2.ReadWith(xml, delegate (ElementReader2 root)
        {
            using (SubtreeEnumerator items = root.ReadNext().Items())
            {
                while (items.MoveNext())
                {
                    ElementReader2 item = items.Current;
                    if (item.GetName() != ResourceStrings.GetString(-1865225343))
                        continue;

                    using (SubtreeEnumerator children = item.ReadNext().Items())
                    {
                        while (children.MoveNext())
                        {
                            ElementReader2 child = children.Current;
                            if (child.GetName() != ResourceStrings.GetString(-1865225269))
                                continue;

                            using (SubtreeEnumerator values = child.ReadNext().Items())
                            {
                                while (values.MoveNext())
                                {
                                    ElementReader2 value = values.Current;
                                    string name = value.GetName();

                                    // One kind of value sets the language from the full text, and
                                    // the other sets the encoding from the text or an empty
                                    // string.
                                    if (name == ResourceStrings.GetString(-1865397222))
                                        snapshot.SetLanguage(value.ReadAllText());
                                    else if (name == ResourceStrings.GetString(-1865225611))
                                        snapshot.SetEncoding(value.ReadTextOrEmpty());
                                }
                            }
                            return;
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// The dictionary links paragraph ids to comments. ReadComments has to fill it before
    /// ReadCommentsMetadata looks ids up in it, which is why the two run in this order.
    /// </summary>
    private void LoadComments()
    {
        var bookmarkComments = new System.Collections.Generic.Dictionary<int, GemBox.Document.Comment>();

        this.ReadComments(bookmarkComments);
        this.ReadCommentsMetadata(bookmarkComments);
    }

    private void ReadComments(System.Collections.Generic.IDictionary<int, GemBox.Document.Comment> commentsByParagraph)
    {
        this.buhu.ReadPart(ResourceStrings.GetString(-1864995952), delegate (System.IO.Stream source)
        {
            ElementReader2.ReadWith(source, delegate (ElementReader2 root)
            {
                var importer = new CommentImporter(this.buhu, ResourceStrings.GetString(-1864992963));

                using (SubtreeEnumerator items = root.ReadNext().Items())
                {
                    while (items.MoveNext())
                    {
                        // Every paragraph of a comment is indexed, so a comment spanning several
                        // paragraphs can be found by any of their ids. An id repeated across
                        // comments maps to the later comment.
                        var comment = importer.ReadComment(items.Current);

                        // Add comment mappings.
                        foreach (GemBox.Document.Block block in comment.Blocks)
                        {
                            if (block is GemBox.Document.Paragraph paragraph)
                                commentsByParagraph[paragraph.cmbb()] = comment;
                        }

                        // Each comment is added to the document's collection after its paragraphs
                        // are indexed.
                        this.GetDocument().Comments.cjpq(comment);
                    }
                }
            });
        }, true);
    }

    private void ReadCommentsMetadata(System.Collections.Generic.Dictionary<int, GemBox.Document.Comment> commentsByParagraph)
    {
        this.buhu.ReadPart(ResourceStrings.GetString(-1864995849), delegate (System.IO.Stream source)
        {
            ElementReader2.ReadWith(source, delegate (ElementReader2 root)
            {
                using (SubtreeEnumerator items = root.ReadNext().Items())
                {
                    while (items.MoveNext())
                    {
                        ElementReader2 item = items.Current;

                        GemBox.Document.Comment comment;
                        // The id attribute is parsed as hexadecimal. For example, "1A2B3C4D" gives
                        // 439041101, and "80000000" wraps to int.MinValue. A missing attribute
                        // throws ArgumentNullException, and malformed text throws FormatException,
                        // ending the read.
                        int paragraphId = int.Parse(item[ResourceStrings.GetString(-1864989476)], System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        // Metadata for an unknown id is ignored. Resolved is read with false as
                        // the fallback.
                        if (commentsByParagraph.TryGetValue(paragraphId, out comment) && comment != null)
                        {
                            comment.Resolved = item.cpgk(ResourceStrings.GetString(-1864993301), false);

                            GemBox.Document.Comment parent;
                            // ReplyTo is set only when the parent attribute is present and its hex
                            // id is in the map. Otherwise the comment keeps its current ReplyTo.
                            if (item[ResourceStrings.GetString(-1864993328)] != null
                                && commentsByParagraph.TryGetValue(int.Parse(item[ResourceStrings.GetString(-1864993328)], System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture), out parent))
                                comment.ReplyTo = parent;
                        }
                    }
                }
            });
        }, true);
    }

    private void LoadVbaProject()
    {
        string vbaPartName = PackagePartNames.zre.nsm();
        // The method does nothing unless the project part's name is among the package entries.
        if (!this.btmq().cvee().Contains(vbaPartName))
            return;

        this.btms(vbaPartName, new System.Action<System.IO.Stream>(this.ReadVbaProject));

        // After the project is read, its related parts are appended to the VbaProject list, and
        // the part is marked as referenced with true so RegisterUnprocessedParts does not report
        // it.
        this.buhu.AppendRelatedParts(vbaPartName, this.GetDocument().VbaProject.cnnl());
        this.buhu.GetReferencedParts().Add(vbaPartName, true);
    }

    private void LoadSupplementaryPart()
    {
        // The same part name is excluded explicitly in RegisterUnprocessedParts.
        this.buhu.ReadPart(ResourceStrings.GetString(-1864995882), new System.Action<System.IO.Stream>(this.ReadSupplementaryPart), true);
    }

    /// <summary>
    /// A comment with a czdj placeholder and neither a start nor an end gets both inserted where
    /// the placeholder is. For example, with the placeholder at index 3, the start goes to 3 and
    /// the end to 4, and the placeholder, pushed to 5, is then removed. A comment that already has
    /// a start or an end only loses its placeholder.
    /// </summary>
    private void RestoreCommentRanges()
    {
        foreach (GemBox.Document.Comment comment in this.GetDocument().Comments)
        {
            if (comment.czdj != null)
            {
                GemBox.Document.InlineCollection collection = comment.czdj.ParentCollection;

                if (comment.Start == null && comment.End == null)
                {
                    int index = collection.IndexOf(comment.czdj);
                    collection.Insert(index, new GemBox.Document.CommentStart(this.GetDocument(), comment));
                    collection.Insert(index + 1, new GemBox.Document.CommentEnd(this.GetDocument(), comment));
                }

                collection.Remove(comment.czdj);
            }
        }
    }

    /// <summary>
    /// Nothing is reported without a registry. One fixed part is marked as referenced before
    /// registration so it is not reported, and Complete runs only after all items are registered.
    /// </summary>
    private void ReportUnprocessedParts()
    {
        var registry = this.GetRegistry();

        if (registry == null)
            return;

        if (!this.buhu.GetReferencedParts().ContainsKey(ResourceStrings.GetString(-1864995890)))
            this.buhu.GetReferencedParts().Add(ResourceStrings.GetString(-1864995890), true);

        this.RegisterUnprocessedParts(registry);

        registry.Complete();
    }

    private void RegisterUnprocessedParts(ResourceRegistry registry)
    {
        // Entries are skipped in this order: three fixed descriptions, names containing a fixed
        // string or equal to the supplementary part's name, the three known package parts, and
        // parts the registry already holds. A part is registered only if it was never referenced
        // or was referenced with false.
        foreach (ResourceEntry relationship in this.btmq().cvee())
        {
            string description = relationship.GetDescription();
            if (description == ResourceStrings.GetString(-1865395806) ||
                description == ResourceStrings.GetString(-1865395215) ||
                description == ResourceStrings.GetString(-1865392357))
                continue;

            if (relationship.__nc642ffeab99186602cc3bc47().Contains(ResourceStrings.GetString(-1864996293)) || relationship.__nc642ffeab99186602cc3bc47() == ResourceStrings.GetString(-1864995882))
                continue;

            if (DocxPackageReader.IsKnownPackagePart(relationship))
                continue;

            if (registry.ContainsItemFor(relationship))
                continue;

            bool processed;
            if (!this.buhu.GetReferencedParts().TryGetValue(relationship.__nc642ffeab99186602cc3bc47(), out processed) || !processed)
                registry.RegisterItem(this.GetUnprocessedPart(relationship), false);
        }

        // Every entry that GetUnprocessedPart built, including parts reached only through
        // relationships, gets its content read in now if it has no payload yet.
        if (this.unprocessedParts != null)
        {
            foreach (var item in this.unprocessedParts)
            {
                if (item.Value.GetPayload() == null)
                {
                    this.buhu.ReadPart(item.Key.__nc642ffeab99186602cc3bc47(), delegate (System.IO.Stream source)
                    {
                        item.Value.LoadPayload(source);
                    }, false);
                }
            }
        }
    }

    /// <summary>
    /// Compares the part's description with three PackageNames values and returns true on any
    /// match.
    /// </summary>
    private static bool IsKnownPackagePart(ResourceEntry part)
    {
        return part.GetDescription() == PackageNames.yoi.mnj()
            || part.GetDescription() == PackageNames.yoj.mnj()
            || part.GetDescription() == PackageNames.yok.mnj();
    }

    /// <summary>
    /// The entry is added to the dictionary before its relationships are walked. A chain of
    /// relationships that leads back to this part therefore finds the existing entry and stops,
    /// instead of recursing again.
    /// </summary>
    private ResourceEntry2 GetUnprocessedPart(ResourceEntry part)
    {
        if (this.unprocessedParts == null)
            this.unprocessedParts = new System.Collections.Generic.Dictionary<ResourceEntry, ResourceEntry2>();

        ResourceEntry2 temp;
        if (!this.unprocessedParts.TryGetValue(part, out temp))
        {
            temp = new ResourceEntry2(part.__nc642ffeab99186602cc3bc47(), part.GetDescription(), part.IsHidden());
            this.unprocessedParts.Add(part, temp);

            if (part.brdj())
            {
                foreach (FontKey4 relationship in part.brdl())
                {
                    object target = null;

                    // A relationship for which IsVertical holds keeps its GetVariant value as the
                    // target. Otherwise the resolved part is converted recursively. Relationships
                    // that satisfy neither are skipped and get no child node.
                    if (relationship.IsVertical())
                        target = relationship.GetVariant();
                    else if (relationship.ResolveFontFile() != null)
                        target = this.GetUnprocessedPart(relationship.ResolveFontFile());
                    else
                        continue;

                    var childNode = new ChildNode(relationship.GetBaseName(), relationship.GetFamilyName(), target);

                    temp.AddChild(childNode);
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// When adjust is true, BeneathText and BottomOfPage both become BelowText. Every other value,
    /// and every value when adjust is false, is returned unchanged.
    /// </summary>
    private static GemBox.Document.NoteLocation AdjustNoteLocation(GemBox.Document.NoteLocation location, bool adjust)
    {
        if (adjust)
        {
            switch (location)
            {
                case GemBox.Document.NoteLocation.BeneathText:
                case GemBox.Document.NoteLocation.BottomOfPage:
                    return GemBox.Document.NoteLocation.BelowText;
            }
        }
        return location;
    }

    private void LoadCustomXmlParts()
    {
        // Only relationships of the main document part with one fixed family name are followed.
        // Each target is resolved to a full part name and read only if it exists.
        foreach (FontKey4 relationship in this.btmq().brdn(new string[] { ResourceStrings.GetString(-1865393295), PackagePartNames.zra.nse() }).brdl())
        {
            if (relationship.GetFamilyName() == ResourceStrings.GetString(-1865392896))
            {
                string customXmlPartName = DocumentPartLoader.ResolvePartName(relationship.GetVariant(), relationship.IsVertical(), ResourceStrings.GetString(-1864990614));
                this.buhu.TryReadPart(customXmlPartName, delegate (System.IO.Stream source)
                {
                    this.ReadCustomXmlPart(customXmlPartName, source);
                });
            }
        }
    }

    private void ReadCustomXmlPart(string customXmlPartPath, System.IO.Stream stream)
    {
        var customXmlPart = new GemBox.Document.CustomXmlPart();
        // The whole part stream is copied into a byte array, so the stored data does not depend on
        // the stream staying open.
        customXmlPart.Data = DocumentPartCopier.apll(stream).ToArray();

        System.Collections.Generic.List<FontKey4> relationships = new System.Collections.Generic.List<FontKey4>();
        this.buhu.AppendRelatedParts(customXmlPartPath, relationships);

        string customXmlPartName = System.IO.Path.GetFileName(customXmlPartPath);
        if (relationships.Count > 0)
        {
            foreach (var relationship in relationships)
            {
                if (relationship.GetFamilyName() == ResourceStrings.GetString(-1865392699))
                {
                    // If cvja holds for the target and '/', the target is used as the path as-is.
                    // Otherwise every occurrence of this part's file name in its path is replaced
                    // by the target. Only the first relationship with the fixed family name is
                    // used.
                    string propertiesPartName = StringExtensions.cvja(relationship.GetVariant(), '/') ? relationship.GetVariant() : customXmlPartPath.Replace(customXmlPartName, relationship.GetVariant());
                    this.buhu.TryReadPart(propertiesPartName, delegate (System.IO.Stream source)
                    {
                        ElementReader2.ReadWith(source, DocxPackageReader.ReadCustomXmlProperties(customXmlPart));
                    });
                    break;
                }
            }
        }
        else
        {
            // Without relationships, the properties file name is derived from this part's own
            // name. When GetPropertiesFileName returns null, no properties are read.
            string itemPropsPartName = DocxPackageReader.GetPropertiesFileName(customXmlPartName);
            if (itemPropsPartName != null)
            {
                this.buhu.TryReadPart(customXmlPartPath.Replace(customXmlPartName, itemPropsPartName), delegate (System.IO.Stream source)
                {
                    ElementReader2.ReadWith(source, DocxPackageReader.ReadCustomXmlProperties(customXmlPart));
                });
            }
        }

        // The part is cached under its path and added to the document whether or not properties
        // were found.
        this.buhu.GetObjectCache()[customXmlPartPath] = customXmlPart;
        this.GetDocument().CustomXmlParts.Add(customXmlPart);
    }

    private static string GetPropertiesFileName(string fileName)
    {
        // Names that fail the fixed pattern give null. A matching name has a fixed string inserted
        // after its first four characters, with the rest appended unchanged.
        if (!System.Text.RegularExpressions.Regex.IsMatch(fileName, ResourceStrings.GetString(-1864996311)))
            return null;

        return string.Concat(fileName.Substring(0, 4), ResourceStrings.GetString(-1864996348), fileName.Substring(4));
    }

    private static System.Action<ElementReader2> ReadCustomXmlProperties(GemBox.Document.CustomXmlPart customXmlPart)
    {
        // The returned delegate captures customXmlPart and writes into it when the properties part
        // is read.
        return delegate (ElementReader2 root)
        {
            if (root.GetName() != ResourceStrings.GetString(-1864993331))
                throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1864993331), root.GetName()));

            customXmlPart.Id = root[ResourceStrings.GetString(-1864993735)];
            // A missing or empty id is replaced with a new Guid formatted by a fixed format
            // string, so the part always ends up with an id.
            if (string.IsNullOrEmpty(customXmlPart.Id))
                customXmlPart.Id = System.Guid.NewGuid().ToString(ResourceStrings.GetString(-1865220471));

            using (SubtreeEnumerator items = root.ReadNext().Items())
            {
                while (items.MoveNext())
                {
                    ElementReader2 item = items.Current;
                    if (item.GetName() != ResourceStrings.GetString(-1864993748))
                        continue;

                    using (SubtreeEnumerator schemas = item.ReadNext().Items())
                    {
                        while (schemas.MoveNext())
                        {
                            ElementReader2 schema = schemas.Current;
                            if (schema.GetName() == ResourceStrings.GetString(-1864993765))
                                customXmlPart.Schemas.Add(schema[ResourceStrings.GetString(-1865409593)]);
                        }
                    }
                    // Only the first matching item is read for schemas. Later items are ignored.
                    return;
                }
            }
        };
    }

    private void ReadBuiltInPropertiesPart(System.IO.Stream stream)
    {
        ElementReader2.ReadWith(stream, new System.Action<ElementReader2>(this.ReadBuiltInPropertiesRoot));
    }

    private void ReadBuiltInPropertiesRoot(ElementReader2 root)
    {
        // Checks the root name before passing the root on to ReadBuiltInProperties, and throws
        // InvalidOperationException on a mismatch.
        if (root.GetName() != ResourceStrings.GetString(-1865215585))
            throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865215585), root.GetName()));

        this.ReadBuiltInProperties(root, this.GetDocument().DocumentProperties.BuiltIn);
    }

    private void ReadExtendedPropertiesRoot(ElementReader2 root)
    {
        // Same check as above, leading to ReadExtendedProperties.
        if (root.GetName() != ResourceStrings.GetString(-1865215338))
            throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865215338), root.GetName()));

        this.ReadExtendedProperties(root, this.GetDocument().DocumentProperties.BuiltIn);
    }

    private void ReadCustomPropertiesRoot(ElementReader2 root)
    {
        // This check uses the same expected name as ReadExtendedPropertiesRoot before the root is
        // passed to ReadCustomProperties.
        if (root.GetName() != ResourceStrings.GetString(-1865215338))
            throw new System.InvalidOperationException(MessageFormatter.FormatMessage11(ResourceStrings.GetString(-1865215338), root.GetName()));

        DocxPackageReader.ReadCustomProperties(root, this.GetDocument().DocumentProperties.Custom);
    }

    private void ReadSettingsSnapshotsRoot(ElementReader2 root)
    {
        var snapshots = new ku();
        // ogb is called on the new object before any child is read.
        snapshots.ogb(new QueryParameters());

        using (SubtreeEnumerator items = root.ReadNext().Items())
        {
            while (items.MoveNext())
            {
                ElementReader2 item = items.Current;
                if (item.GetName() == ResourceStrings.GetString(-1865401417))
                {
                    using (SubtreeEnumerator children = item.ReadNext().Items())
                    {
                        // Every child of a matching item becomes a snapshot through
                        // ReadSettingsSnapshot.
                        while (children.MoveNext())
                            DocxPackageReader.ReadSettingsSnapshot(children.Current, snapshots);
                    }
                    continue;
                }

                // Other children are kept as raw text under their element name, and a repeated
                // name keeps the last text.
                snapshots.oga()[item.GetName()] = item.ReadAllText();
            }
        }

        // The collected snapshots are handed to the document model from buhu, not to the model
        // field of this reader.
        this.buhu.GetDocumentModel().ckab(snapshots);
    }

    private void ReadVbaProject(System.IO.Stream stream)
    {
        VbaModuleReader.bdmh(this.GetDocument(), stream);
    }

    private void ReadSupplementaryPart(System.IO.Stream stream)
    {
        ElementReader2.ReadWith(stream, new System.Action<ElementReader2>(this.bukk));
    }

    private sealed partial class NoteReader
    {
        internal DocxPackageReader Owner;
        internal GemBox.Document.NoteType NoteType;
        /// <summary>
        /// Set by LoadNotes according to the note type, together with Location, before ReadPart
        /// runs.
        /// </summary>
        internal string RootName;
        internal GemBox.Document.NoteLocation Location;
        /// <summary>
        /// LoadNotes sets this to null before reading and afterwards treats null or empty as no
        /// notes.
        /// </summary>
        internal System.Collections.Generic.Dictionary<int, GemBox.Document.Note> Notes;

        internal void ReadPart(System.IO.Stream stream)
        {
            // ReadPart only passes the stream to ElementReader2.ReadWith with bulw as the handler.
            ElementReader2.ReadWith(stream, new System.Action<ElementReader2>(this.bulw));
        }
    }
}
