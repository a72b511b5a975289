internal abstract partial class DrawingReaderBase : PartReader {
    /// <summary>
    /// Shared across all instances and threads; the public static ReadShapeProperties increments it
    /// once per call.
    /// </summary>
    private static int shapeReadCount;

    /// <summary>
    /// Each subclass supplies the target that theme data is written to; the scheme readers below
    /// call it again for every value they set instead of caching it.
    /// </summary>
    protected abstract XmlWriterTarget GetWriter();

    protected DrawingReaderBase(PresentationPackage a, PackagePart b) : base(a, b) {
    }
    /// <summary>
    /// Built once per process from the core and extension namespace lists; GetNamespaceSets returns
    /// an extension of this shared set rather than the set itself.
    /// </summary>
    private static readonly NameTableBuilder namespaceSets = NameTableBuilder.Create(CoreNamespaces.Namespaces, ExtensionNamespaces.Namespaces);
    /// <summary>
    /// Returns true unconditionally, so the base reader treats every element this reader handles as
    /// able to hold child elements.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    protected override bool CanHaveChildren() {
        return true;
    }
    /// <summary>
    /// Sealed so the object the base PartReader exposes is always the same target that GetWriter
    /// returns.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public sealed override object GetWriterObject() {
        return GetWriter();
    }

    protected sealed override NameTableBuilder GetNamespaceSets() {
        // Each call goes through Extend, so callers receive a builder derived from the shared
        // static set.
        return NameTableBuilder.Extend(namespaceSets);
    }

    /// <summary>
    /// Only children in one of the two drawing namespaces are considered, and only three local
    /// names are acted on. Any other child is skipped, so unknown elements cannot stop the scan.
    /// </summary>
    protected void ApplyShapeChildren(PresentationElement a) {
        foreach (PresentationElement b in a) {
            if (IsDrawingNamespace(b)) {
                string c = b.GetElementInfo().GetLocalName();
                if (c == StringTable.Get(1961871041)) {
                    ReadColorScheme(b);
                } else if (c == StringTable.Get(1961871182)) {
                    ReadFontScheme(b);
                } else if (c == StringTable.Get(1961871230)) {
                    ReadFormatScheme(b);
                }
            }
        }
    }
    
    /// <summary>
    /// Sets the scheme name from an attribute on the element itself, then reads one color per child
    /// in document order.
    /// </summary>
    private void ReadColorScheme(PresentationElement a) {
        GetWriter().SetColorSchemeName(a[StringTable.Get(1961753241)]);
        System.Collections.Generic.List<ColorChoice> b = new System.Collections.Generic.List<ColorChoice>();
        // Every child is passed to ReadColor with no namespace filter. A child with no recognised
        // color inside yields a null entry in the array, which keeps colors at the same index as
        // their elements.
        foreach (PresentationElement c in a) {
            b.Add(ReadColor(c));
        }
        GetWriter().SetColorSchemeColors(b.ToArray());
    }
    private void ReadFontScheme(PresentationElement a) {
        // Major and minor fonts are matched by local name; if a kind appears twice, the later
        // child's call to the writer comes last.
        GetWriter().SetFontSchemeName(a[StringTable.Get(1961753241)]);
        foreach (PresentationElement b in a) {
            if (IsDrawingNamespace(b)) {
                string c = b.GetElementInfo().GetLocalName();
                if (c == StringTable.Get(1961871153)) {
                    GetWriter().SetMajorFonts(ReadFonts(b));
                } else if (c == StringTable.Get(1961871077)) {
                    GetWriter().SetMinorFonts(ReadFonts(b));
                }
            }
        }
    }
    private void ReadFormatScheme(PresentationElement a) {
        // Only attributes with no namespace are checked for the name, so a prefixed attribute with
        // the same local name is ignored.
        foreach (AttributeItem b in a.GetAttributes()) {
            {
                ElementInfo c;
                if (((c = b.GetInfo()).GetNamespace() == null && (c = b.GetInfo()).GetLocalName() == StringTable.Get(1961753241))) {
                    GetWriter().SetFormatSchemeName(b.GetValue());
                }
            }
            
        }
        // The same ReadFillList is used for two of the three lists, because both hold fill values;
        // line styles go through ReadLineList instead.
        foreach (PresentationElement d in a) {
            if (IsDrawingNamespace(d)) {
                string e = d.GetElementInfo().GetLocalName();
                if (e == StringTable.Get(1961414130)) {
                    GetWriter().SetFillStyles(ReadFillList(d));
                } else if (e == StringTable.Get(1961414081)) {
                    GetWriter().SetLineStyles(ReadLineList(d));
                } else if (e == StringTable.Get(1961414059)) {
                    GetWriter().SetBackgroundFillStyles(ReadFillList(d));
                }
            }
        }
    }
    /// <summary>
    /// Static helper; it does no namespace check, and it leaves out only children with one excluded
    /// local name. Each remaining child becomes a FontInfo in document order.
    /// </summary>
    private static FontInfo[] ReadFonts(PresentationElement a) {
        System.Collections.Generic.List<FontInfo> b = new System.Collections.Generic.List<FontInfo>();
        foreach (PresentationElement c in a) {
            {
                if (c.GetElementInfo().GetLocalName() != StringTable.Get(1961412087)) {
                    b.Add(ReadFontInfo(c));
                }
            }
        }
        return b.ToArray();
    }
    private ColorValue[] ReadFillList(PresentationElement a) {
        System.Collections.Generic.List<ColorValue> b = new System.Collections.Generic.List<ColorValue>();
        // The cast requires this reader's context to be a SlideContext, or an InvalidCastException
        // follows. The factory is fetched once and reused for every entry.
        ColorFactory d = ((SlideContext)GetContext()).GetColorFactory();
        foreach (PresentationElement c in a) {
            // Each stored entry is whatever Intern returns for the freshly read value, not the
            // read value itself. A child ReadColorValue does not recognise contributes Intern's
            // result for null.
            b.Add(d.Intern(ReadColorValue(c, this)));
        }
        return b.ToArray();
    }
    private GemBox.DrawingML.LineFormatData[] ReadLineList(PresentationElement a) {
        System.Collections.Generic.List<GemBox.DrawingML.LineFormatData> b = new System.Collections.Generic.List<GemBox.DrawingML.LineFormatData>();
        // Same shape as ReadFillList, with line formats passed through the same factory's Intern.
        ColorFactory d = ((SlideContext)GetContext()).GetColorFactory();
        foreach (PresentationElement c in a) {
            b.Add(d.Intern(ReadLineFormat(c)));
        }
        return b.ToArray();
    }
    /// <summary>
    /// Applies to the shape six values that the out-parameter overload reads. The setters run after
    /// every value has been read, so a failure while reading leaves the shape unchanged.
    /// </summary>
    public static void ReadShapeProperties(PresentationElement a, GemBox.Presentation.GeometryShape b, PartReader c) {
        shapeReadCount++;
        FillState? d;
        GemBox.Presentation.DrawingLayoutData e;
        GemBox.Presentation.ShapeGeometryType f;
        GemBox.Presentation.ShapeGeometryData g;
        GemBox.Presentation.ShapeFormatData h;
        SectionList i;
        ReadShapeProperties(a, c, out d, out e, out f, out g, out h, out i);
        b.SetFillState(d);
        b.LayoutData = e;
        b.SetGeometryType(f);
        b.SetGeometryData(g);
        // The format goes through FormatHolderHelper rather than a direct setter like the other
        // five values.
        FormatHolderHelper.SetFormat<GemBox.Presentation.ShapeFormatData>(b, h);
        b.SetSections(i);
    }

    /// <summary>
    /// Calls the overload that also yields an out value and discards that value, keeping only the
    /// returned layout.
    /// </summary>
    public static GemBox.Presentation.DrawingLayoutData ReadLayout(PresentationElement a) {
        GemBox.Presentation.DrawingLayoutData b;
        return ReadLayout(a, out b);
    }
    /// <summary>
    /// The result carries only the adjustments that GeometryHelper reads from the element.
    /// </summary>
    private static PresetGeometryData ReadPresetGeometry(PresentationElement a, PresetShapeKind b) {
        GeometryAdjust c = GeometryHelper.ReadAdjustments(a);
        return new PresetGeometryData {
            AdjustGeometry = c
        };
    }

    /// <summary>
    /// Walks the children in order and turns each recognised segment into a call on one writer;
    /// children with other names are skipped. End is called once after the loop, so the writer is
    /// finished even for an empty path.
    /// </summary>
    private static PathBuilder ReadPath(PresentationElement a) {
        PathBuilder f = new PathBuilder();
        PathBuilder.PathWriter b = f.CreateWriter();
        foreach (PresentationElement c in a) {
            string d = c.GetElementInfo().GetLocalName();
            if (d == StringTable.Get(1961408026)) {
                ReadArcTo(b, c);
            } else if (d == StringTable.Get(1961834866)) {
                // The close-segment case takes no points, so the child's contents are not read.
                b.Close();
            } else if (d == StringTable.Get(1961834909)) {
                ReadCubicBezierTo(b, c);
            } else if (d == StringTable.Get(1961834902)) {
                ReadLineTo(b, c);
            } else if (d == StringTable.Get(1961834940)) {
                ReadMoveTo(b, c);
            } else if (d == StringTable.Get(1961408998)) {
                ReadQuadraticBezierTo(b, c);
            }
        }
        b.End();
        return f;
    }
    private static void ReadCubicBezierTo(PathBuilder.PathWriter a, PresentationElement b) {
        // Needs at least three point children; the first three become the two control points and
        // the end point, and any extra points are ignored.
        ArgumentValue[] c = System.Linq.Enumerable.ToArray(ReadPoints(b));
        a.CubicBezierTo(c[0], c[1], c[2]);
    }
    private static void ReadLineTo(PathBuilder.PathWriter a, PresentationElement b) {
        // Only the first point child is used; an element with no children throws on indexing.
        ArgumentValue[] c = System.Linq.Enumerable.ToArray(ReadPoints(b));
        a.LineTo(c[0]);
    }
    private static void ReadMoveTo(PathBuilder.PathWriter a, PresentationElement b) {
        ArgumentValue[] c = System.Linq.Enumerable.ToArray(ReadPoints(b));
        a.MoveTo(c[0]);
    }
    private static void ReadQuadraticBezierTo(PathBuilder.PathWriter a, PresentationElement b) {
        // The first two point children are used, as control point and end point.
        ArgumentValue[] c = System.Linq.Enumerable.ToArray(ReadPoints(b));
        a.QuadraticBezierTo(c[0], c[1]);
    }
    /// <summary>
    /// Lazy: nothing is read until the caller enumerates. Each child contributes its x and y
    /// attributes as raw strings to an ArgumentValue, whatever the child's own name.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<ArgumentValue> ReadPoints(PresentationElement a) {
        foreach (PresentationElement b in a) {
            yield return new ArgumentValue(b["x"], b["y"]);
        }
    }
    /// <summary>
    /// Dispatches on the element's own local name, not on a child's. Two names return shared
    /// singletons with no further reading, and an unrecognised name returns null rather than
    /// throwing.
    /// </summary>
    public static ColorValue ReadColorValue(PresentationElement a, PartReader b) {
        string c = a.GetElementInfo().GetLocalName();
        if (c == StringTable.Get(1961832856)) {
            return SchemeColorKinds.NoFill;
        }
        if (c == StringTable.Get(1961870634)) {
            return ReadSolidFill(a);
        }
        if (c == StringTable.Get(1961872360)) {
            return ReadGradientFill(a);
        }
        if (c == StringTable.Get(1961871488)) {
            return ReadPictureFill(a, b);
        }
        if (c == StringTable.Get(1961871606)) {
            return ReadPatternFill(a);
        }
        if (c == StringTable.Get(1961412270)) {
            return SchemeColorKinds.GroupFill;
        }
        return null;
    }

    private static GemBox.DrawingML.SolidFillFormatData ReadSolidFill(PresentationElement a) {
        // ReadColor scans the fill element's children, so the color is the first recognised color
        // child, or null if there is none.
        return new GemBox.DrawingML.SolidFillFormatData {
            Color = ReadColor(a)
        };
    }
    /// <summary>
    /// Four optional parts, each null unless a matching child appears; a repeated child overwrites
    /// the earlier one. Note that the constructor argument order (b, c, d, e) is not the order of
    /// the name checks: the first name fills c and the second fills b.
    /// </summary>
    public static EffectStyleData ReadEffectStyle(PresentationElement a) {
        FillData b = null;
        FillData c = null;
        FillData d = null;
        EffectListData e = null;
        foreach (PresentationElement f in a) {
            if (IsDrawingNamespace(f)) {
                string g = f.GetElementInfo().GetLocalName();
                if (g == StringTable.Get(1961413608)) {
                    c = ReadFill(f);
                } else if (g == StringTable.Get(1961413620)) {
                    b = ReadFill(f);
                } else if (g == StringTable.Get(1961413574)) {
                    d = ReadFill(f);
                } else if (g == StringTable.Get(1961413590)) {
                    e = ReadEffectList(f);
                }
            }
        }
        return new EffectStyleData(b, c, d, e);
    }

    private static void ReadNormalAutoFit(PresentationElement a, GemBox.Presentation.TextBoxFormatData b) {
        // Each of the two attributes is parsed with ParseFraction; if one is absent, the
        // corresponding property on b keeps its previous value.
        foreach (AttributeItem c in a.GetAttributes()) {
            {
                ElementInfo d;
                if (((d = c.GetInfo()).GetNamespace() == null && (d = c.GetInfo()).GetLocalName() == StringTable.Get(1961412187))) {
                    b.NormalAutoFitFontScale = ParseFraction(c.GetValue());
                }

                if (((d = c.GetInfo()).GetNamespace() == null && (d = c.GetInfo()).GetLocalName() == StringTable.Get(1961412139))) {
                    b.NormalAutoFitLineSpaceReduction = ParseFraction(c.GetValue());
                }
            }

        }
    }
    /// <summary>
    /// Collects paragraph formats by level, counting how many were set. One name writes level 0,
    /// and nine other names carry their level digit in the name.
    /// </summary>
    public static LevelList<GemBox.Presentation.TextParagraphFormatData> ReadParagraphLevels(PresentationElement a, PartReader b) {
        LevelList<GemBox.Presentation.TextParagraphFormatData> f = new LevelList<GemBox.Presentation.TextParagraphFormatData>();
        int c = 0;
        foreach (PresentationElement d in a) {
            {
                if (IsDrawingNamespace(d)) {
                    string e = d.GetElementInfo().GetLocalName();
                    if (e == StringTable.Get(1961872851)) {
                        f.SetLevel(0, ReadParagraphFormat(d, b));
                        c++;
                    } else if (e == StringTable.Get(1961413262)
                        || e == StringTable.Get(1961413272)
                        || e == StringTable.Get(1961413226)
                        || e == StringTable.Get(1961413236)
                        || e == StringTable.Get(1961413190)
                        || e == StringTable.Get(1961413200)
                        || e == StringTable.Get(1961413154)
                        || e == StringTable.Get(1961413164)
                        || e == StringTable.Get(1961413182)) {
                        // The character at index 3 of the local name, minus 48 (the code of '0'),
                        // gives the level: a '4' there yields SetLevel(4, …). This relies on each
                        // of the nine listed names having a digit at that position.
                        f.SetLevel(e[3] - 48, ReadParagraphFormat(d, b));
                        c++;
                    }
                }
            }
        }
        // When nothing matched, the shared Empty list is returned instead of the freshly built
        // empty one.
        if (c <= 0) {
            return LevelList<GemBox.Presentation.TextParagraphFormatData>.Empty;
        }
        return f;
    }
    public static GemBox.Presentation.Media.AudioContent ReadAudioContent(PresentationElement a, PartReader b) {
        GemBox.Presentation.Content c = null;
        string d = null;
        foreach (AttributeItem e in a.GetAttributes()) {
            {
                ElementInfo g;
                // The relationship id attribute is looked up with the relationships indexer on the
                // reader's own part, not the alternate part. Then the content store maps the
                // target part to content.
                if ((g = e.GetInfo()).GetNamespace() == StringTable.Get(1961870936) && (g = e.GetInfo()).GetLocalName() == StringTable.Get(1961871483)) {
                    PackagePart f = b.GetPart().GetRelationships()[e.GetValue()].GetTarget();
                    c = b.GetContentStore().GetContent(f);
                    continue;
                }

                if (((g = e.GetInfo()).GetNamespace() == null && (g = e.GetInfo()).GetLocalName() == StringTable.Get(1961753241))) {
                    d = e.GetValue();
                    continue;
                }
            }
        }
        // The format passed is fixed at WavAudioFile whatever the target part holds; c stays null
        // if no id attribute was present.
        return new GemBox.Presentation.Media.AudioContent(AudioFormats.WavAudioFile, c) {
            Name = d
        };
    }

    private static GemBox.Presentation.TextSpacing ReadLineSpacing(PresentationElement a) {
        // Starts as None, so an element with no recognised child yields no spacing. A later
        // recognised child replaces an earlier one.
        GemBox.Presentation.TextSpacing b = GemBox.Presentation.TextSpacing.None;
        foreach (PresentationElement c in a) {
            if (IsDrawingNamespace(c)) {
                string d = c.GetElementInfo().GetLocalName();
                if (d == StringTable.Get(1961835382)) {
                    // Percentage children become a multiple of the line height; for example, a
                    // ParseFraction result of 1.5 gives Multiple(1.5).
                    b = GemBox.Presentation.TextSpacing.Multiple(ReadPercentage(c));
                } else if (d == StringTable.Get(1961835365)) {
                    b = GemBox.Presentation.TextSpacing.Exactly(ReadPointSpacing(c));
                }
            }
        }
        return b;
    }

    private static void ReadBulletCharacter(PresentationElement a, GemBox.Presentation.TextParagraphFormatData b) {
        // Only no-namespace attributes count; if the attribute appears more than once, the last
        // value wins.
        foreach (AttributeItem c in a.GetAttributes()) {
            {
                if ((c.GetInfo().GetNamespace() == null && c.GetInfo().GetLocalName() == StringTable.Get(1961835395))) {
                    b.BulletCharacter = c.GetValue();
                }
            }

        }
    }
    /// <summary>
    /// Each matching child overwrites BulletPicture, so the last one in document order is kept.
    /// </summary>
    private static void ReadBulletPicture(PresentationElement a, GemBox.Presentation.TextParagraphFormatData b, PartReader c) {
        foreach (PresentationElement d in a) {
            if (IsDrawingNamespace(d)) {
                if (d.GetElementInfo().GetLocalName() == StringTable.Get(1961871468)) {
                    b.BulletPicture = ReadBulletPictureContent(d, c);
                }
            }
        }
    }
    /// <summary>
    /// Five optional no-namespace attributes map to the five constructor arguments; any that are
    /// absent are passed as null.
    /// </summary>
    public static FontInfo ReadFontInfo(PresentationElement a) {
        string b = null;
        string c = null;
        string d = null;
        string e = null;
        string f = null;
        foreach (AttributeItem g in a.GetAttributes()) {
            {
                ElementInfo h;
                if ((h = g.GetInfo()).GetNamespace() == null) {
                    string i = (h = g.GetInfo()).GetLocalName();
                    if (i == StringTable.Get(1961749609)) {
                        e = g.GetValue();
                    } else if (i == StringTable.Get(1961412982)) {
                        c = g.GetValue();
                    } else if (i == StringTable.Get(1961412931)) {
                        d = g.GetValue();
                    } else if (i == StringTable.Get(1961870395)) {
                        b = g.GetValue();
                    } else if (i == StringTable.Get(1961445683)) {
                        f = g.GetValue();
                    }
                }
            }
        }
        return new FontInfo(b, c, d, e, f);
    }
    /// <summary>
    /// Non-matching children are skipped; the list keeps the tab stops in document order.
    /// </summary>
    private static TabStopList<GemBox.Presentation.TabStop> ReadTabStops(PresentationElement a) {
        TabStopList<GemBox.Presentation.TabStop> b = new TabStopList<GemBox.Presentation.TabStop>();
        foreach (PresentationElement c in a) {
            if (IsDrawingNamespace(c)) {
                if (c.GetElementInfo().GetLocalName() == StringTable.Get(1961814333)) {
                    b.Add(ReadTabStop(c));
                }
            }
        }
        // An empty result is replaced by the shared Empty instance rather than a new empty list.
        if (b.Count == 0) {
            b = TabStopList<GemBox.Presentation.TabStop>.Empty;
        }
        return b;
    }
    /// <summary>
    /// Returns the result for the first drawing-namespace child only. If that child is not a
    /// recognised fill, the result is null even when a later child would match.
    /// </summary>
    private static ColorValue ReadFirstColor(PresentationElement a, PartReader b) {
        foreach (PresentationElement c in a) {
            if (IsDrawingNamespace(c)) {
                return ReadColorValue(c, b);
            }
        }
        return null;
    }
    private static double ReadPercentage(PresentationElement a) {
        // Defaults to 0 when the attribute is missing; if it repeats, the last value wins.
        double b = 0;
        foreach (AttributeItem c in a.GetAttributes()) {
            {
                ElementInfo d;
                if (((d = c.GetInfo()).GetNamespace() == null && (d = c.GetInfo()).GetLocalName() == StringTable.Get(1961877478))) {
                    b = ParseFraction(c.GetValue());
                }
            }

        }
        return b;
    }
    /// <summary>
    /// Divides by 100 in floating point, so 1250 becomes 12.5 points with no integer truncation.
    /// </summary>
    private static GemBox.Presentation.Length FromHundredthsOfPoint(int a) {
        return GemBox.Presentation.Length.From(a / 100.0, GemBox.Presentation.LengthUnit.Point);
    }

    /// <summary>
    /// Tries the first relationship id, then the second, and returns the first one that resolves to
    /// non-null content. An empty or null id, a missing relationship, or a null content lookup all
    /// fall through, ending in null.
    /// </summary>
    private static GemBox.Presentation.Content ResolveContent(PartReader a, string b, string c) {
        if (!string.IsNullOrEmpty(b)) {
            PackagePart d;
            // TryGetValue is used here, so an unknown id is not an error. The alternate part's
            // relationships take precedence when one exists.
            if ((a.GetAlternatePart() ?? a.GetPart()).GetRelationships().TryGetValue(b, out PartRelationship j)) {
                d = j.GetTarget();
                GemBox.Presentation.Content e = a.GetContentStore().GetContent(d);
                if (e != null) {
                    return e;
                }
            }
        }
        if (!string.IsNullOrEmpty(c)) {
            PackagePart f;
            if ((a.GetAlternatePart() ?? a.GetPart()).GetRelationships().TryGetValue(c, out PartRelationship l)) {
                f = l.GetTarget();
                GemBox.Presentation.Content g = a.GetContentStore().GetContent(f);
                if (g != null) {
                    return g;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Both outputs start null. A matching child replaces them only when TryReadMedia succeeds, so
    /// the last successful child wins and earlier values survive a failed one.
    /// </summary>
    private static void ReadExtensionMedia(PresentationElement a, out string b, out string c) {
        b = c = null;
        foreach (PresentationElement d in a) {
            if (IsDrawingNamespace(d)) {
                if (d.GetElementInfo().GetLocalName() == StringTable.Get(1961873402)) {
                    if (TryReadMedia(d, out string e, out string f)) {
                        b = e;
                        c = f;
                    }
                }
            }
        }
    }
    /// <summary>
    /// True if any child matches the namespace and name. Each match re-reads both ids, so the last
    /// match's values are returned.
    /// </summary>
    private static bool TryReadMedia(PresentationElement a, out string b, out string c) {
        bool d = false;
        b = c = null;
        foreach (PresentationElement e in a) {
            {
                if ((e.GetElementInfo().GetNamespace() == StringTable.Get(1961413814) && e.GetElementInfo().GetLocalName() == StringTable.Get(1961413757))) {
                    ReadEmbedAndLink(e, out b, out c);
                    d = true;
                }
            }
        }
        return d;
    }
    /// <summary>
    /// Both outputs start null; attributes outside the one checked namespace, or with other local
    /// names, leave them untouched.
    /// </summary>
    private static void ReadEmbedAndLink(PresentationElement a, out string b, out string c) {
        string d = null;
        c = null;
        b = d;
        foreach (AttributeItem e in a.GetAttributes()) {
            {
                ElementInfo f;
                if ((f = e.GetInfo()).GetNamespace() == StringTable.Get(1961870936)) {
                    string g = (f = e.GetInfo()).GetLocalName();
                    if (g == StringTable.Get(1961871483)) {
                        b = e.GetValue();
                    } else if (g == StringTable.Get(1961848878)) {
                        c = e.GetValue();
                    }
                }
            }
        }
    }
    /// <summary>
    /// The first child with either recognised name decides the result. One name returns the shared
    /// default array, the other reads an override, and no match gives null.
    /// </summary>
    public static GemBox.Presentation.ColorName[] ReadColorNames(PresentationElement a) {
        foreach (PresentationElement b in a) {
            if (IsDrawingNamespace(b)) {
                string c = b.GetElementInfo().GetLocalName();
                if (c == StringTable.Get(1961414000)) {
                    return GemBox.Presentation.SlideObject.DefaultColorNames;
                }
                if (c == StringTable.Get(1961413963)) {
                    return ReadColorNameOverride(b);
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Returns on the first drawing-namespace child with one of six color names. Other children,
    /// including unrecognised drawing ones, are skipped, and null means none was found.
    /// </summary>
    public static ColorChoice ReadColor(PresentationElement a) {
        foreach (PresentationElement b in a) {
            if (IsDrawingNamespace(b)) {
                string c = b.GetElementInfo().GetLocalName();
                if (c == StringTable.Get(1961412594)) {
                    return ReadScRgbColor(b);
                }
                if (c == StringTable.Get(1961870650)) {
                    return ReadSrgbColor(b);
                }
                if (c == StringTable.Get(1961412605)) {
                    return ReadHslColor(b);
                }
                if (c == StringTable.Get(1961412558)) {
                    return ReadSystemColor(b);
                }
                if (c == StringTable.Get(1961870346)) {
                    return ReadSchemeColor(b);
                }
                if (c == StringTable.Get(1961412571)) {
                    return ReadPresetColor(b);
                }
            }
        }
        return null;
    }
    public static ColorChoice ReadScRgbColor(PresentationElement a) {
        // Each of the three channels is parsed with ParseFraction, so "50000" and "50%" both give
        // 0.5.
        return new RgbColor(ParseFraction(a[StringTable.Get(1961753078)]), ParseFraction(a[StringTable.Get(1961743752)]), ParseFraction(a[StringTable.Get(1961743776)]), ReadColorTransforms(a));
    }
    public static ColorChoice ReadSrgbColor(PresentationElement a) {
        // The hex value is parsed invariantly: "FF0000" gives 16711680. A missing attribute makes
        // ParseHex return null, and .Value then throws InvalidOperationException.
        return new SrgbColor(ParseHex(a[StringTable.Get(1961877478)]).Value, ReadColorTransforms(a));
    }
    public static ColorChoice ReadHslColor(PresentationElement a) {
        // Hue goes through ParseAngle, so it is stored as a fraction of a full turn; the other two
        // channels are fractions.
        return new HslColor(ParseAngle(a[StringTable.Get(1961412517)]), ParseFraction(a[StringTable.Get(1961812958)]), ParseFraction(a[StringTable.Get(1961833952)]), ReadColorTransforms(a));
    }
    /// <summary>
    /// Builds the transform list in document order, so a color's transforms keep their sequence.
    /// Kinds with no parameter are stored with NaN.
    /// </summary>
    private static ColorTransform[] ReadColorTransforms(PresentationElement a) {
        System.Collections.Generic.List<ColorTransform> c = new System.Collections.Generic.List<ColorTransform>();
        foreach (PresentationElement e in a) {
            {
                if (IsDrawingNamespace(e)) {
                    string b = e.GetElementInfo().GetLocalName();
                    if (b == StringTable.Get(1961412541)) {
                        c.Add(new ColorTransform(ColorTransformKind.Tint, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961872184)) {
                        c.Add(new ColorTransform(ColorTransformKind.Shade, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412488)) {
                        c.Add(new ColorTransform(ColorTransformKind.Comp, double.NaN));
                    } else if (b == StringTable.Get(1961412503)) {
                        c.Add(new ColorTransform(ColorTransformKind.Inv, double.NaN));
                    } else if (b == StringTable.Get(1961852501)) {
                        c.Add(new ColorTransform(ColorTransformKind.Gray, double.NaN));
                    } else if (b == StringTable.Get(1961871594)) {
                        c.Add(new ColorTransform(ColorTransformKind.Alpha, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412509)) {
                        c.Add(new ColorTransform(ColorTransformKind.AlphaOff, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412460)) {
                        c.Add(new ColorTransform(ColorTransformKind.AlphaMod, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412517)) {
                        // The hue and hue-offset kinds use ParseAngle, while hue modulation, like
                        // the remaining kinds, uses ParseFraction.
                        c.Add(new ColorTransform(ColorTransformKind.Hue, ParseAngle(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412479)) {
                        c.Add(new ColorTransform(ColorTransformKind.HueOff, ParseAngle(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412424)) {
                        c.Add(new ColorTransform(ColorTransformKind.HueMod, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961812958)) {
                        c.Add(new ColorTransform(ColorTransformKind.Sat, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412437)) {
                        c.Add(new ColorTransform(ColorTransformKind.SatOff, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412390)) {
                        c.Add(new ColorTransform(ColorTransformKind.SatMod, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961833952)) {
                        c.Add(new ColorTransform(ColorTransformKind.Lum, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412403)) {
                        c.Add(new ColorTransform(ColorTransformKind.LumOff, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412412)) {
                        c.Add(new ColorTransform(ColorTransformKind.LumMod, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961845582)) {
                        c.Add(new ColorTransform(ColorTransformKind.Red, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412361)) {
                        c.Add(new ColorTransform(ColorTransformKind.RedOff, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412378)) {
                        c.Add(new ColorTransform(ColorTransformKind.RedMod, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961845700)) {
                        c.Add(new ColorTransform(ColorTransformKind.Green, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412327)) {
                        c.Add(new ColorTransform(ColorTransformKind.GreenOff, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412342)) {
                        c.Add(new ColorTransform(ColorTransformKind.GreenMod, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961852532)) {
                        c.Add(new ColorTransform(ColorTransformKind.Blue, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412289)) {
                        c.Add(new ColorTransform(ColorTransformKind.BlueOff, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961412307)) {
                        c.Add(new ColorTransform(ColorTransformKind.BlueMod, ParseFraction(e[StringTable.Get(1961877478)])));
                    } else if (b == StringTable.Get(1961721243)) {
                        c.Add(new ColorTransform(ColorTransformKind.Gamma, double.NaN));
                    } else if (b == StringTable.Get(1961872144)) {
                        c.Add(new ColorTransform(ColorTransformKind.InvGamma, double.NaN));
                    }
                }
            }

        }
        // No transforms gives null, not an empty array, so color constructors can receive null.
        if (c.Count > 0) {
            return c.ToArray();
        }
        return null;
    }
    private static InsetsData ReadInsets(PresentationElement a) {
        // All four insets default to 0 and are parsed with ParseFraction, with a later duplicate
        // attribute winning.
        double c = 0;
        double d = 0;
        double e = 0;
        double f = 0;
        foreach (AttributeItem g in a.GetAttributes()) {
            {
                ElementInfo h;
                if ((h = g.GetInfo()).GetNamespace() == null) {
                    string i = (h = g.GetInfo()).GetLocalName();
                    if (i == StringTable.Get(1961743720)) {
                        c = ParseFraction(g.GetValue());
                    } else if (i == StringTable.Get(1961743704)) {
                        d = ParseFraction(g.GetValue());
                    } else if (i == StringTable.Get(1961753078)) {
                        e = ParseFraction(g.GetValue());
                    } else if (i == StringTable.Get(1961743776)) {
                        f = ParseFraction(g.GetValue());
                    }
                }
            }

        }
        return new InsetsData(c, d, e, f);
    }

    public static GemBox.Presentation.Length ParseLength(string a) {
        // XmlConvert.ToInt64 parses invariantly and throws on non-integer text such as "1.5"; the
        // long is then converted to Length by Length's explicit conversion.
        return (GemBox.Presentation.Length)System.Xml.XmlConvert.ToInt64(a);
    }
    private static double ParseAngle(string a) {
        // The integer is converted to degrees and divided by 360, giving a fraction of a turn: 90
        // degrees becomes 0.25.
        return AngleConverter.ToDegrees(System.Xml.XmlConvert.ToInt32(a)) / 360d;
    }
    public static double ParseFraction(string a) {
        // Plain integers are read in thousandths of a percent: "25000" gives 0.25. A value with a
        // trailing percent sign is divided by 100 instead: "25%" also gives 0.25, and "12.5%"
        // gives 0.125.
        if (!StringUtilities.EndsWith(a, '%')) {
            return System.Xml.XmlConvert.ToInt32(a) / 100000.0;
        }
        return System.Xml.XmlConvert.ToDouble(a.Substring(0, a.Length - 1)) / 100.0;
    }
    private static int? ParseHex(string a) {
        if (a == null) {
            return null;
        }
        // HexNumber accepts hex digits with surrounding whitespace but no "0x" prefix; invalid
        // text throws FormatException.
        return int.Parse(a, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
    }
    private static bool IsDrawingNamespace(PresentationElement a) {
        // An element is accepted if its namespace equals either of two table entries; the first
        // match returns true without checking the second.
        if (!(a.GetElementInfo().GetNamespace() == StringTable.Get(1961629142))) {
            return a.GetElementInfo().GetNamespace() == StringTable.Get(1961413657);
        }
        return true;
    }
}
