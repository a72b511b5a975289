/*
 * Holds the parts of one sheet entry: a package object, profile state, string pair, module record
 * and metadata. It keeps their name fields in step. SetEncoding stores the record and writes 33 or
 * 34 into the sheet layout, depending on whether the record's kind is ActualSize. Rename pushes
 * one name through nine setter calls across the parts. Name is a separate value on the package,
 * and setting it also resets schema and package data. CloneFor either copies the parts, mapping
 * them by index between two documents when both frames are given, or rebuilds a new definition
 * from the name, Name and kind.
 */
using System;
using static dgz;

internal sealed class SheetDefinition
{
    private VbaModuleRecord record;
    readonly ftf package;
    readonly ProfileState sheet;
    readonly SerializedStringPair table;
    readonly dhd metadata;
    ChildGroup designer;

    internal SheetDefinition(ftf host, ProfileState selection, SerializedStringPair viewInterval, VbaModuleRecord zoom, dhd horizontalScrollInterval)
    {
        this.package = host;
        this.sheet = selection;
        this.table = viewInterval;
        // The sheet must be assigned before this call, because SetEncoding writes into the sheet's
        // layout.
        this.SetEncoding(zoom);
        // When no metadata is passed, it is built with dhd.aprc from the sheet header's szo value.
        this.metadata = horizontalScrollInterval ?? dhd.aprc(selection.GetHeader().szo());
    }

    internal SheetDefinition(string name, string view, EntryOptions action)
        : this(ftf.befh(), ProfileState.CreateDefault(), new(name, name), VbaModuleRecord.apry(action, name), dhd.aprc(name))
    {
        // The two strings go to different places. name runs through every part via Rename, while
        // view only sets the package value that Name reads.
        this.Rename(name);
        this.Name = view;
    }

    public ftf GetPackage()
    {
        return this.package;
    }

    public ProfileState GetSheet()
    {
        return this.sheet;
    }

    public SerializedStringPair GetTable()
    {
        return this.table;
    }

    public dhd GetMetadata()
    {
        return this.metadata;
    }

    public ChildGroup Designer
    {
        get => this.designer;
        set => this.designer = value;
    }

    public VbaModuleRecord GetEncoding()
    {
        return this.record;
    }

    public void SetEncoding(VbaModuleRecord value)
    {
        this.record = value;
        // ActualSize selects 33 and every other kind selects 34. A null record throws
        // NullReferenceException here.
        ushort id = this.record.__n49a2e7d92cafca230a3b30cd() is EntryOptions.ActualSize ? (ushort)33 : (ushort)34;
        GetSheet().GetLayout().__n013a075e5ad1088c0bf3cd33(id);
    }

    public string GetName()
    {
        return GetSheet().GetHeader().szo();
    }

    public void Rename(string name)
    {
        GetSheet().GetHeader().szp(name);
        GetSheet().Body.qok(name);
        GetSheet().GetMetadata().adho(name);
        GetSheet().GetMetadata().adhq(name);
        GetPackage().beff().befu(name);
        GetTable().SetFirstValue(name);
        GetTable().SetSecondValue(name);
        GetEncoding().aprx(name);
        GetMetadata().apqr(name);
    }

    public string Name
    {
        get => GetPackage().beff().cyrc;
        set
        {
            // Before storing value, the schema is set with bkqz(0) and the package data is emptied
            // through budx with an empty byte array and budv(0).
            GetSheet().GetSchema().bkqz(0);
            GetPackage().befb().budx(Array.Empty<byte>());
            GetPackage().befb().budv(0);
            GetPackage().beff().cyrc = value;
        }
    }

    public EntryOptions GetKind()
    {
        return this.GetEncoding().__n49a2e7d92cafca230a3b30cd();
    }

    public void SetKind(EntryOptions value)
    {
        // A new record is built from the kind and the current name, and SetEncoding reapplies the
        // layout id.
        this.SetEncoding(VbaModuleRecord.apry(value, this.GetName()));
    }

    public SheetDefinition CloneFor(bool copyInitialView, Frame fromXmlService, Frame toXmlService)
    {
        SheetDefinition result;
        if (copyInitialView)
        {
            // With either frame missing, each part is cloned. Metadata is copied by aprd or left
            // null, in which case the constructor rebuilds it from the sheet name.
            if (fromXmlService is null || toXmlService is null)
            {
                // When initial view data isn't available just copy current (likely the same).
                result = new(
                    this.GetPackage().Clone(),
                    this.GetSheet().Clone(),
                    this.GetTable().Clone(),
                    this.GetEncoding().Clone(),
                    this.GetMetadata()?.aprd());
            }
            else
            {
                try
                {
                    // We should be able to map old selection and intervals to new XML document.
                    FormatContext oldDocument = fromXmlService.GetParent();
                    FormatContext newDocument = toXmlService.GetParent();
                    // Each part is found at its index in the old document's list, and the same
                    // index is read from the new document's list, so both lists must share an
                    // order. Any exception during this mapping falls back to cloning. The package
                    // is always cloned, never mapped.
                    SerializedStringPair newViewInterval = newDocument.GetRowFormat().attp()[oldDocument.GetRowFormat().attp().IndexOf(this.GetTable())];
                    VbaModuleRecord newZoom = newDocument.GetCellFormat().apon()[oldDocument.GetCellFormat().apon().IndexOf(this.GetEncoding())];
                    dhd newHorizontalScrollInterval = newDocument.GetCellFormat().appl()[oldDocument.GetCellFormat().appl().IndexOf(this.GetMetadata())];
                    ProfileState newSelection = toXmlService.GetSource().akcl().yic()[fromXmlService.GetSource().akcl().yic().IndexOf(this.GetSheet())];

                    result = new(
                        this.GetPackage().Clone(),
                        newSelection,
                        newViewInterval,
                        newZoom,
                        newHorizontalScrollInterval);
                }
                catch
                {
                    // Fallback to current.
                    result = new(
                        this.GetPackage().Clone(),
                        this.GetSheet().Clone(),
                        this.GetTable().Clone(),
                        this.GetEncoding().Clone(),
                        this.GetMetadata()?.aprd());
                }
            }
        }
        else
        {
            // Without copying the view, a new definition is built from the name, Name and kind.
            // The package's bego value is then copied over through befg.
            result = new(
                this.GetName(),
                this.Name,
                this.GetKind());
            result.GetPackage().befg(this.GetPackage().beff().bego());
        }

        if (this.GetKind() is EntryOptions.Designer)
        {
            // Designer is cloned only for the Designer kind. For other kinds, result.Designer is
            // left unset.
            result.Designer = (ChildGroup)this.Designer.Clone();
        }

        return result;
    }
}
