/*
 * Writes one of three workbook document-properties parts, chosen by a PropertyKind fixed when a
 * static Save* factory builds the writer and calls the inherited Save. Every override switches on
 * that kind: ShouldWrite reports whether the part is needed, GetBaseName and
 * __n97ad30ceee43cbb42015c30d pick values from a per-kind table entry, and
 * __n546749efbe846b8c2225d935 routes to WriteCore, WriteApp or WriteCustom. The core and app parts
 * split the built-in properties by whether their BuiltInPropertyTable entry is enabled, and each
 * adds extra items when a WorkbookContext is attached. The custom part writes each custom property
 * whose value type has a converter.
 */
using global::System.Collections.Generic;
using global::System.Runtime.CompilerServices;
using global::GemBox.Spreadsheet;

internal sealed class DocumentPropertiesWriter : ImagePartWriter
{
    /// <summary>
    /// Defines which document properties part is written.
    /// </summary>
    private enum PropertyKind
    {
        /// <summary>
        /// The core properties.
        /// </summary>
        Core,

        /// <summary>
        /// The extended properties.
        /// </summary>
        App,

        /// <summary>
        /// The custom properties.
        /// </summary>
        Custom
    }

    private readonly ExcelFile workbook;
    /// <summary>
    /// Set only by the constructor; every override below switches on it.
    /// </summary>
    private readonly DocumentPropertiesWriter.PropertyKind kind;

    /// <summary>
    /// Each Save* factory builds a writer for one kind and returns what the inherited Save returns.
    /// </summary>
    public static string SaveCore(WorkbookWriter writer, ExcelFile workbook)
    {
        return new DocumentPropertiesWriter(writer, workbook, DocumentPropertiesWriter.PropertyKind.Core).Save();
    }

    public static string SaveApp(WorkbookWriter writer, ExcelFile workbook)
    {
        return new DocumentPropertiesWriter(writer, workbook, DocumentPropertiesWriter.PropertyKind.App).Save();
    }

    public static string SaveCustom(WorkbookWriter writer, ExcelFile workbook)
    {
        return new DocumentPropertiesWriter(writer, workbook, DocumentPropertiesWriter.PropertyKind.Custom).Save();
    }

    private DocumentPropertiesWriter(WorkbookWriter writer, ExcelFile workbook, DocumentPropertiesWriter.PropertyKind kind) : base(writer)
    {
        this.workbook = workbook;
        this.kind = kind;
    }

    /// <summary>
    /// Core and app are always needed; custom returns false when the Custom collection is empty.
    /// </summary>
    [SpecialName]
    protected override bool ShouldWrite()
    {
        switch (this.kind)
        {
            case PropertyKind.Core:
            case PropertyKind.App:
                return true;
            default:
                return this.workbook.DocumentProperties.Custom.Count > 0;
        }
    }

    [SpecialName]
    protected override UniqueItemSet GetParts()
    {
        return null;
    }

    /// <summary>
    /// Core reads from CorePartNames.aheo, app and custom from two entries of the same table; the
    /// default branch serves Custom.
    /// </summary>
    [SpecialName]
    protected override string GetBaseName()
    {
        switch (this.kind)
        {
            case PropertyKind.Core:
                return CorePartNames.aheo.bpbm();
            case PropertyKind.App:
                return dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly.bpbm();
            default:
                return dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx.bpbm();
        }
    }

    /// <summary>
    /// Same per-kind choice as GetBaseName, but taking each entry's bpbc value instead of bpbm.
    /// </summary>
    [SpecialName]
    protected override string __n97ad30ceee43cbb42015c30d()
    {
        switch (this.kind)
        {
            case PropertyKind.Core:
                return CorePartNames.aheo.bpbc();
            case PropertyKind.App:
                return dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly.bpbc();
            default:
                return dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx.bpbc();
        }
    }

    /// <summary>
    /// Each kind is matched explicitly, so a value outside the three writes nothing.
    /// </summary>
    protected override void __n546749efbe846b8c2225d935(XmlWriter2 writer)
    {
        switch (this.kind)
        {
            case PropertyKind.Core:
                this.WriteCore(writer);
                break;
            case PropertyKind.App:
                this.WriteApp(writer);
                break;
            case PropertyKind.Custom:
                this.WriteCustom(writer);
                break;
        }
    }

    /// <summary>
    /// bnnb must come after WriteCoreItems so that the item elements opened and closed there sit
    /// inside the element opened by bnna.
    /// </summary>
    private void WriteCore(XmlWriter2 writer)
    {
        writer.bnna(CorePartNames.aheo.bpbh());
        writer.bnnh(CorePartNames.aheo.bpbg(), CorePartNames.aheo.bpbd());
        ChartDrawingHelper.bawq(writer, StringTable.GetLabel(-535087203));

        this.WriteCoreItems(writer);

        writer.bnnb();
    }

    private void WriteCoreItems(XmlWriter2 writer)
    {
        // Counts output from both loops; when it stays 0, a single fixed bnni item is written
        // instead.
        var writtenCount = 0;
        foreach (var item in this.workbook.DocumentProperties.BuiltIn)
        {
            var meta = BuiltInPropertyTable.FindByProperty(item.Key);
            // Built-ins with no table entry, or whose entry is disabled, are skipped here;
            // WriteAppItems writes only the disabled ones, so each built-in with an entry lands in
            // exactly one of the two parts.
            if (meta == null || !meta.GetIsEnabled())
                continue;

            writer.bnna(meta.FullName());

            // Optional entries get an extra attribute pair before their value.
            if (meta.GetIsOptional())
                writer.bnnf(StringTable.GetLabel(-535087300), StringTable.GetLabel(-535462816));

            writer.bnnd(item.Value);
            writer.bnnb();
            writtenCount++;
        }

        // Extra items come only when deqx is a WorkbookContext; each name from GetNames goes
        // straight to bnni and counts toward writtenCount.
        if (this.workbook.deqx is WorkbookContext context)
        {
            foreach (var metaItem in context.GetNames())
            {
                writer.bnni(metaItem);
                writtenCount++;
            }
        }

        if (writtenCount == 0)
            writer.bnni(StringTable.GetLabel(-535087317));
    }

    private void WriteApp(XmlWriter2 writer)
    {
        writer.bnna(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly.bpbh());
        writer.bnnh(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly.bpbg(), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cyly.bpbd());
        ChartDrawingHelper.bawq(writer, StringTable.GetLabel(-535087262));

        this.WriteAppItems(writer);

        writer.bnnb();
    }

    /// <summary>
    /// Mirror of WriteCoreItems for the opposite subset: built-ins whose entry exists but is
    /// disabled, each written in a single bnne call with name and value; GetAliases supplies the
    /// extra items.
    /// </summary>
    private void WriteAppItems(XmlWriter2 writer)
    {
        var writtenCount = 0;
        foreach (var item in this.workbook.DocumentProperties.BuiltIn)
        {
            var meta = BuiltInPropertyTable.FindByProperty(item.Key);
            if (meta != null && !meta.GetIsEnabled())
            {
                writer.bnne(meta.FullName(), item.Value);
                writtenCount++;
            }
        }

        if (this.workbook.deqx is WorkbookContext context)
        {
            foreach (var metaItem in context.GetAliases())
            {
                writer.bnni(metaItem);
                writtenCount++;
            }
        }

        // Same fallback as the core part, with its own label, when nothing was written.
        if (writtenCount == 0)
            writer.bnni(StringTable.GetLabel(-535087386));
    }

    private void WriteCustom(XmlWriter2 writer)
    {
        writer.bnna(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx.bpbh());
        writer.bnnh(dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx.bpbg(), dje_zEKLT8L6FUVP7RDLNEX5658AQ83F3FJBZZ5FSY74F6PX9YMAZFXKEF_ejd.cylx.bpbd());
        ChartDrawingHelper.bawq(writer, StringTable.GetLabel(-535086650));

        this.WriteCustomItems(writer);

        writer.bnnb();
    }

    private void WriteCustomItems(XmlWriter2 writer)
    {
        // Ids start at 2 and advance only for written properties: values of types with, without
        // and with a converter get 2, none and 3.
        int rId = 2;
        foreach (var item in this.workbook.DocumentProperties.Custom)
        {
            // A property whose value type has no converter is skipped without using an id; a null
            // value throws here because GetType is called on it.
            var meta = PropertyConverterTable.FindByType(item.Value.GetType());
            if (meta != null)
            {
                writer.bnna(StringTable.GetLabel(-535543006));
                writer.bnnf(StringTable.GetLabel(-535086804), StringTable.GetLabel(-535086760));
                writer.bnnf(StringTable.GetLabel(-535086731), rId++);
                writer.bnnf(StringTable.GetLabel(-535606557), item.Key);

                // The extra attribute is added only when cqka holds an entry under the same key.
                if (this.workbook.DocumentProperties.cqka().TryGetValue(item.Key, out var sp))
                    writer.bnnf(StringTable.GetLabel(-535088020), sp);

                // Passes the converter's prefixed form of the value and its display-formatted
                // text, then closes the element.
                writer.bnne(meta.FormatWithPrefix(item.Value), meta.GetDisplayFormatter()(item.Value));
                writer.bnnb();
            }
        }
    }
}
