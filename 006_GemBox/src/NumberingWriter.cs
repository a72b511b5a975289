/*
 * Writes the numbering part of a Word package from list data held in ExportResources: picture
 * bullets, abstract list definitions with their levels, and list instances with per-level
 * overrides. AddNumberingPart skips the part when the style sheet's tbt() returns true. Otherwise
 * it registers the XML part with WriteNumbering as its writer callback, then a relationships part
 * built from this writer's parts list. While levels and bullets are written, the ExportContext2
 * members send charts, OLE objects and images to the package context but record their parts and
 * ids in this writer's own collections.
 */
using System;
using System.Collections.Generic;
using GemBox.Document;
using GemBox.Document.Drawing;

internal sealed class NumberingWriter : ExportContext2
{
    private readonly DocxWriteContext context;
    private readonly ExportResources resources;
    /// <summary>
    /// Filled by the ExportContext2 members and FormatObject while writing; this same list instance
    /// is passed to AddRelationshipsPart.
    /// </summary>
    private readonly IList<FontKey4> parts = new List<FontKey4>();
    /// <summary>
    /// Relationship ids for this part, passed to each context call that adds a relationship.
    /// </summary>
    private readonly IDictionary<string, string> relationshipIds = new Dictionary<string, string>();
    private NumberingWriter(DocxWriteContext a, ExportResources b)
    {
        this.context = a;
        this.resources = b;
    }
    public IList<FontKey4> GetNumbers()
    {
        return this.parts;
    }
    public static void AddNumberingPart(DocxWriteContext a)
    {
        if (a.GetStyleSheet().tbt())
        {
            return;
        }
        // The style sheet serves as the ExportResources, so its dictionaries and id lookups drive
        // the whole output.
        NumberingWriter b = new NumberingWriter(a, a.GetStyleSheet());
        a.AddXmlPart(ResourceStrings.GetString(-1865394589), ResourceStrings.GetString(-1865001374), ResourceStrings.GetString(-1865394278), new Action<XmlContentWriter>(b.WriteNumbering), true);
        a.AddRelationshipsPart(b.parts, ResourceStrings.GetString(-1865001374));
    }
    string ExportContext2.__nb80e3324f1663e394307cc72(Chart a)
    {
        // The chart part is recorded in this writer's parts list, as are OLE objects and images in
        // the members below.
        return this.context.AddChartPart(a, this.parts, Collections2<FontKey4>.bnns());
    }
    /// <summary>
    /// Block content is not written in this context, so this callback does nothing.
    /// </summary>
    void ExportContext2.__n547f35f55c7e1051d8d5c460(XmlContentWriter a, BlockCollection b)
    {
    }
    string ExportContext2.__nf33d9fecf69b68f05c88a768(OleObject a)
    {
        return this.context.AddOleObjectRelationship(a, this.relationshipIds, this.parts, Collections2<FontKey4>.bnns());
    }
    string ExportContext2.__nf6f5a12898df7406d0e90816(Content a, Element b)
    {
        // The element is passed as a cached resource only when it has a parent and is a
        // CachedResource; otherwise null is passed.
        return this.context.AddImageRelationship(a, this.relationshipIds, this.parts, Collections2<FontKey4>.bnns(), b?.Parent == null ? null : (object)b as CachedResource);
    }
    /// <summary>
    /// Both of these values come straight from the package context rather than from this writer.
    /// </summary>
    int ExportContext2.__n04857bb5a541eeb7d9e4ac71()
    {
        return this.context.GetDocumentState().ahzv();
    }
    IDictionary<string, string> ExportContext2.__n099b72c27c1302774744b9fa()
    {
        return this.context.GetRelationshipIdsByTarget();
    }
    /// <summary>
    /// Writes the root element, then three groups in fixed order: picture bullets, abstract
    /// numberings, then instances. Each group follows its dictionary's enumeration order, and each
    /// entry's value is used as the id of its element.
    /// </summary>
    private void WriteNumbering(XmlContentWriter a)
    {
        a.StartElement(ResourceStrings.GetString(-1865013528));
        MarkupHelpers.bnuy(a, ResourceStrings.GetString(-1864995701));
        foreach (KeyValuePair<Picture, int> e in this.resources.cyfb)
        {
            this.WritePictureBullet(a, e.Value, e.Key);
        }
        foreach (KeyValuePair<ListStyle, int> f in this.resources.cyfc)
        {
            this.WriteAbstractNumbering(a, f.Value, f.Key);
        }
        foreach (KeyValuePair<ListStyleOverrides, int> g in this.resources.cyfd)
        {
            this.WriteNumberingInstance(a, g.Value, g.Key);
        }
        a.EndElement();
    }
    /// <summary>
    /// Gets the relationship id for an object through the context, passing this writer's id map and
    /// parts list.
    /// </summary>
    public string FormatObject(object a)
    {
        return this.context.GetObjectRelationId(a, this.relationshipIds, this.parts);
    }
    private void WritePictureBullet(XmlContentWriter a, int b, Picture c)
    {
        a.StartElement(ResourceStrings.GetString(-1865013562));
        a.WriteAttribute<int>(ResourceStrings.GetString(-1865013967), b);
        // Bullet pictures are always written in VML format, with this writer as the export
        // context, so any image part they add goes into its parts list.
        DrawingElementWriter2.Write(a, (DrawingElement)c, this, DrawingFormat.VML);
        a.EndElement();
    }
    private void WriteAbstractNumbering(XmlContentWriter a, int b, ListStyle c)
    {
        a.StartElement(ResourceStrings.GetString(-1865013974));
        a.WriteAttribute<int>(ResourceStrings.GetString(-1865014010), b);
        a.WriteTypedAttribute<int>(ResourceStrings.GetString(-1865013904), c.cllp(), ResourceStrings.GetString(-1865158778));
        a.WriteTypedAttribute<string>(ResourceStrings.GetString(-1865013917), GetMultiLevelTypeName(c.cllr()));
        a.WriteTypedAttribute<int>(ResourceStrings.GetString(-1865013924), c.cllt(), ResourceStrings.GetString(-1865158778));
        a.WriteTypedAttribute<string>(ResourceStrings.GetString(-1864994009), c.cllv());
        a.WriteTypedAttribute<string>(ResourceStrings.GetString(-1865013937), this.context.GetFormattingState().bsvt(c));
        a.WriteTypedAttribute<string>(ResourceStrings.GetString(-1865013827), this.context.GetFormattingState().bsvt(c.BaseStyle));
        // Null levels are skipped, but each written level keeps its array index, so levels present
        // at 0 and 2 are written with indices 0 and 2.
        for (int d = 0; d < c.cllh.Length; d++)
        {
            ListLevelStyle e = c.cllh[d];
            if (e != null)
            {
                this.WriteLevel(a, d, e);
            }
        }
        a.EndElement();
    }
    private void WriteLevel(XmlContentWriter a, int b, ListLevelStyle c)
    {
        a.StartElement(ResourceStrings.GetString(-1865013848));
        a.WriteAttribute<int>(ResourceStrings.GetString(-1865013860), b);
        a.WriteAttribute<int>(ResourceStrings.GetString(-1865013873), c.GetLevelNumber(), ResourceStrings.GetString(-1865158778));
        a.WriteAttribute<bool>(ResourceStrings.GetString(-1865013774), c.GetIsEnabled());
        a.WriteTypedAttribute<int>(ResourceStrings.GetString(-1865013792), c.GetStartAt());
        // The number format element is written when any of prefix, number style or format is set.
        // Its value prefers the prefix, then the style's name, and falls back to the name for None
        // when only a format is present.
        if (c.GetPrefix() != null || c.GetNumberStyle() != null || c.GetFormat() != null)
        {
            a.StartElement(ResourceStrings.GetString(-1865002475));
            a.WriteAttribute<string>(ResourceStrings.GetString(-1864992661), c.GetPrefix() ?? GetNumberFormatName(c.GetNumberStyle() ?? NumberStyle.None));
            a.WriteAttribute<string>(ResourceStrings.GetString(-1864994325), c.GetFormat());
            a.EndElement();
        }
        a.WriteTypedAttribute<int>(ResourceStrings.GetString(-1865013806), c.GetRestartAfterLevel());
        a.WriteTypedAttribute<string>(ResourceStrings.GetString(-1865013809), this.context.GetFormattingState().bsvt(c.GetParagraphStyle()));
        a.WriteTypedAttribute(ResourceStrings.GetString(-1865014224), c.GetIsLegal());
        a.WriteTypedAttribute<string>(ResourceStrings.GetString(-1865014238), GetTrailingCharacterName(c.GetTrailingCharacter()));
        // Level text and the bullet font flag share one element, written when either of them is
        // set.
        if (c.GetText() != null || c.GetHasBulletFont() != null)
        {
            a.StartElement(ResourceStrings.GetString(-1865014251));
            a.WriteAttribute<string>(ResourceStrings.GetString(-1864992661), c.GetText());
            a.WriteAttribute<bool>(ResourceStrings.GetString(-1865014267), c.GetHasBulletFont());
            a.EndElement();
        }
        if (c.GetBulletPicture() != null)
        {
            // A bullet picture is referenced by the integer id that tbz returns for it from the
            // resources.
            a.WriteTypedAttribute<int>(ResourceStrings.GetString(-1865014264), this.resources.tbz(c.GetBulletPicture()));
        }
        if (c.GetAlignment() != null)
        {
            a.WriteTypedAttribute<string>(ResourceStrings.GetString(-1865014175), DocumentEnumMapper.FormatHorizontalAlignment(c.GetAlignment().GetValueOrDefault()));
        }
        if (c.GetIndentation() != null)
        {
            // Indentation is passed to MarkupHelpers.bnuj with AtLeast line spacing and no other
            // properties.
            MarkupHelpers.bnuj(a, c.GetIndentation(), LineSpacingRule.AtLeast, null, null, this.context, null, null, false, null, null);
        }
        if (c.GetShading() != null)
        {
            MarkupHelpers.bnuk(a, c.GetShading(), null, this.context.GetFormattingState().bsvs(), false);
        }
        // A NonEmptyName tag's name is written as raw content just before the level element
        // closes.
        NonEmptyName d = c.Tag as NonEmptyName;
        if (d != null)
        {
            a.WriteRawContent(d.GetName());
        }
        a.EndElement();
    }
    private void WriteNumberingInstance(XmlContentWriter a, int b, ListStyleOverrides c)
    {
        a.StartElement(ResourceStrings.GetString(-1865014189));
        a.WriteAttribute<int>(ResourceStrings.GetString(-1865014201), b);
        // The instance points at its abstract definition through the id that tby returns for
        // c.aush.
        a.WriteTypedAttribute<int>(ResourceStrings.GetString(-1865014010), this.resources.tby(c.aush));
        // Only non-null overrides are written, each with its array index as the level.
        for (int d = 0; d < c.ausi.Length; d++)
        {
            ListLevelOverride e = c.ausi[d];
            if (e != null)
            {
                this.WriteLevelOverride(a, d, e.StartOverride, e.bvvb);
            }
        }
        a.EndElement();
    }
    /// <summary>
    /// Writes the start override and, when d is not null, nests a full level definition with the
    /// same index inside the override element.
    /// </summary>
    private void WriteLevelOverride(XmlContentWriter a, int b, int? c, ListLevelStyle d)
    {
        a.StartElement(ResourceStrings.GetString(-1865014199));
        a.WriteAttribute<int>(ResourceStrings.GetString(-1865013860), b);
        a.WriteTypedAttribute<int>(ResourceStrings.GetString(-1865014107), c);
        if (d != null)
        {
            this.WriteLevel(a, b, d);
        }
        a.EndElement();
    }
    /// <summary>
    /// Null means unset and returns null; any value outside the three known kinds throws the
    /// mapper's not-supported exception.
    /// </summary>
    private static string GetMultiLevelTypeName(ListLevelKind? a)
    {
        switch (a)
        {
            case ListLevelKind.SingleLevel:
            {
                return ResourceStrings.GetString(-1865403945);
            }

            case ListLevelKind.MultiLevel:
            {
                return ResourceStrings.GetString(-1865403963);
            }

            case ListLevelKind.HybridMultiLevel:
            {
                return ResourceStrings.GetString(-1865403906);
            }

            default:
            {
                if (a == null)
                {
                    return null;
                }
                throw DocumentEnumMapper.CreateNotSupportedException(a.Value);
            }
        }
    }
    /// <summary>
    /// Maps each NumberStyle to its markup name; a style with no case here throws, so a new style
    /// needs a new case.
    /// </summary>
    public static string GetNumberFormatName(NumberStyle a)
    {
        switch (a)
        {
            case NumberStyle.Decimal:
            {
                return ResourceStrings.GetString(-1865402565);
            }

            case NumberStyle.UpperRoman:
            {
                return ResourceStrings.GetString(-1865402579);
            }

            case NumberStyle.LowerRoman:
            {
                return ResourceStrings.GetString(-1865402596);
            }

            case NumberStyle.UpperLetter:
            {
                return ResourceStrings.GetString(-1865402613);
            }

            case NumberStyle.LowerLetter:
            {
                return ResourceStrings.GetString(-1865402503);
            }

            case NumberStyle.Bullet:
            {
                return ResourceStrings.GetString(-1865266274);
            }

            case NumberStyle.None:
            {
                return ResourceStrings.GetString(-1865193199);
            }

            case NumberStyle.Chicago:
            {
                return ResourceStrings.GetString(-1865402460);
            }

            case NumberStyle.JapaneseCounting:
            {
                return ResourceStrings.GetString(-1865402481);
            }

            case NumberStyle.DecimalEnclosedCircle:
            {
                return ResourceStrings.GetString(-1865402755);
            }

            case NumberStyle.DecimalZero:
            {
                return ResourceStrings.GetString(-1865402721);
            }

            case NumberStyle.ChineseCounting:
            {
                return ResourceStrings.GetString(-1865403353);
            }

            case NumberStyle.ChineseCountingThousand:
            {
                return ResourceStrings.GetString(-1865403276);
            }

            default:
            {
                throw DocumentEnumMapper.CreateNotSupportedException(a);
            }
        }
    }
    /// <summary>
    /// Null maps to null, the three known characters map to names, and any other value throws.
    /// </summary>
    private static string GetTrailingCharacterName(ListTrailingCharacter? a)
    {
        switch (a)
        {
            case ListTrailingCharacter.Tab:
            {
                return ResourceStrings.GetString(-1865398515);
            }

            case ListTrailingCharacter.Space:
            {
                return ResourceStrings.GetString(-1865263588);
            }

            case ListTrailingCharacter.Nothing:
            {
                return ResourceStrings.GetString(-1865013530);
            }

            default:
            {
                if (a == null)
                {
                    return null;
                }
                throw DocumentEnumMapper.CreateNotSupportedException(a.Value);
            }
        }
    }
}
