/*
 * Reads an XML part of content-type definitions into ContentTypeProperty objects, which are added
 * to the workbook's DocumentProperties.ContentType. ReadPart passes the root to ReadTypes, which
 * sends each matching child to ReadSchema when davu returns true and to ReadOverrides otherwise.
 * ReadSchema collects prefix-to-namespace pairs and, through ReadEntries, fills the shared entries
 * list. ReadOverrides then finds entries by content type and name and attaches a property to each
 * via ApplyProperty. Overrides only see entries created by schema children read before them, and
 * properties are gathered only after all children are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;

internal sealed class ImageLoader2 : DocumentProcessor
{
    private readonly ExcelFile file;
    /// <summary>
    /// Filled by ReadEntries and searched by ReadOverrides. An entry's property stays null until an
    /// override claims it, which also marks the entry as taken.
    /// </summary>
    private List<ContentTypeEntry> entries;

    private ImageLoader2(string partName, PackageLoadContext context, ExcelFile file) : base(partName, context)
    {
        this.file = file;
        this.entries = new List<ContentTypeEntry>();
    }

    public static void Read(string partName, PackageLoadContext context, ExcelFile file)
    {
        // Static entry point: builds a loader for the part and hands control to the base class's
        // adcp; the instance is not kept.
        new ImageLoader2(partName, context, file).adcp();
    }

    protected override bool IsExternalPart()
    {
        return false;
    }

    protected override UniqueItemSet GetOwnerPart()
    {
        // The as cast yields null when deqx is not a WorkbookContext.
        return this.file.deqx as WorkbookContext;
    }

    protected override void OnLoaded() { }

    protected override void ReadPart(XElementHandle element)
    {
        // Only a root with the expected local name is read; any other root leaves the file
        // unchanged.
        if (element.GetLocalName() == StringTable.GetLabel(-535087918))
            this.ReadTypes(element);
    }

    // ReSharper disable once SuggestBaseTypeForParameter
    private void ReadTypes(XElementHandle element)
    {
        using (var enumerator = element.TakeNodes().blqj())
        {
            // ReSharper disable once PossibleNullReferenceException
            while (enumerator.MoveNext())
            {
                var child = enumerator.Current;

                if (child.GetLocalName() == StringTable.GetLabel(-535087878))
                {
                    // davu is given false as its default; a true result routes the child to schema
                    // reading, anything else to override matching.
                    if (child.davu(StringTable.GetLabel(-535800239), false))
                        this.ReadSchema(child);
                    else
                        this.ReadOverrides(child);
                }
            }
        }

        // Runs after all children, so it sees every property attached by any override. Unclaimed
        // entries are skipped and the rest are ordered by cqbe(); LINQ's orderby is stable, so
        // ties keep entry order.
        CollectionExtensions.AddAll<ContentTypeProperty>(
            this.file.DocumentProperties.ContentType,
            from entry in this.entries
            where entry.GetProperty() != null
            orderby entry.GetProperty().cqbe()
            select entry.GetProperty()
        );
    }

    // ReSharper disable once SuggestBaseTypeForParameter
    private void ReadSchema(XElementHandle element)
    {
        // Captured once so each namespace value can be traced back to the attribute key that
        // declares it.
        var attributes = element.Attributes2().ToList();
        var namespaces = new Dictionary<string, string>();

        using (var enumerator = element.TakeNodes().blqj())
            // ReSharper disable once PossibleNullReferenceException
            while (enumerator.MoveNext())
            {
                var child = enumerator.Current;
                var localName = child.GetLocalName();

                if (localName == StringTable.GetLabel(-535800721))
                {
                    var value = child[StringTable.GetLabel(-535799924)];
                    if (string.IsNullOrEmpty(value))
                        continue;

                    // Reverse lookup: the first attribute whose value equals the child's value
                    // supplies the prefix. When cuzv holds for that key and ':', only the segment
                    // after the first colon is kept, so "a:b" yields "b". Empty prefixes and
                    // prefixes already seen are skipped, so the first declaration wins.
                    var prefix = attributes.FirstOrDefault(attribute => attribute.Value == value).Key;
                    if (StringHelper.cuzv(prefix, ':'))
                        prefix = prefix.Split(':')[1];

                    if (string.IsNullOrEmpty(prefix) || namespaces.ContainsKey(prefix))
                        continue;

                    namespaces.Add(prefix, value);
                }
                else if (localName == StringTable.GetLabel(-535372215))
                {
                    // Entries are read with the namespaces gathered from earlier siblings only; a
                    // prefix declared in a later sibling is not found.
                    if (child[StringTable.GetLabel(-535606557)] == StringTable.GetLabel(-535087881))
                        this.ReadEntries(child, namespaces);
                }
            }
    }

    // ReSharper disable once SuggestBaseTypeForParameter
    private void ReadOverrides(XElementHandle element)
    {
        var contentType = element[StringTable.GetLabel(-535088104)];
        // matching is a deferred query, re-run by Any and by each FirstOrDefault, so it reflects
        // properties attached earlier in this loop.
        var matching = this.entries.Where(entry => entry.GetContentType() == contentType);
        // When no entry carries this content type, for example because the schema child came later
        // or its prefix was not resolved, the whole element is ignored.
        if (!matching.Any())
            return;

        using (var enumerator = element.TakeNodes().blqj())
            // ReSharper disable once PossibleNullReferenceException
            while (enumerator.MoveNext())
            {
                var child = enumerator.Current;
                if (child.GetLocalName() != StringTable.GetLabel(-535372215))
                    continue;

                var name = child[StringTable.GetLabel(-535606557)];
                // Picks the first unclaimed entry whose local name equals the name, or whose part
                // name ends ordinally with a separator label plus the name. Since ApplyProperty
                // then sets the property, a second child with the same name goes to the next
                // unclaimed entry, and surplus children get nothing.
                var target = matching.FirstOrDefault(entry =>
                    entry.GetProperty() == null &&
                    (entry.GetLocalName() == name ||
                     entry.GetPartName().EndsWith(StringTable.GetLabel(-535622782) + name, StringComparison.Ordinal)));

                if (target != null)
                    ApplyProperty(child, target);
            }
    }

    // ReSharper disable once SuggestBaseTypeForParameter
    private void ReadEntries(XElementHandle element, Dictionary<string, string> namespaces)
    {
        // Walks five nested levels, each time taking only the first matching child, and the third
        // level must also carry a specific attribute value. If any level is missing, no entries
        // are added.
        if (TryFindChild(element, node => node.GetLocalName() == StringTable.GetLabel(-535087755), out var level1))
        {
            if (TryFindChild(level1.Value, node => node.GetLocalName() == StringTable.GetLabel(-535087769), out var level2))
            {
                if (TryFindChild(level2.Value, node => node.GetLocalName() == StringTable.GetLabel(-535372215) && node[StringTable.GetLabel(-535606557)] == StringTable.GetLabel(-535087978), out var level3))
                {
                    if (TryFindChild(level3.Value, node => node.GetLocalName() == StringTable.GetLabel(-535087755), out var level4))
                    {
                        if (TryFindChild(level4.Value, node => node.GetLocalName() == StringTable.GetLabel(-535370041), out var level5))
                        {
                            using (var enumerator = level5.Value.TakeNodes().blqj())
                                // ReSharper disable once PossibleNullReferenceException
                                while (enumerator.MoveNext())
                                {
                                    var child = enumerator.Current;
                                    if (child.GetLocalName() != StringTable.GetLabel(-535372215))
                                        continue;

                                    // davv is given -1 as its default, and any position of -1 or
                                    // below is stored as null.
                                    var position = child.davv(StringTable.GetLabel(-535088114), -1);
                                    var entry = new ContentTypeEntry();
                                    entry.SetPartName(child[StringTable.GetLabel(-535688132)]);
                                    entry.SetPosition(position <= -1 ? (int?) null : position);

                                    // Only part names with a colon whose prefix was collected get
                                    // a content type, prefix and local name; "p:n:x" gives local
                                    // name "n". Other entries are still added, with those three
                                    // left null.
                                    if (StringHelper.cuzv(entry.GetPartName(), ':'))
                                    {
                                        var parts = entry.GetPartName().Split(':');
                                        var prefix = parts[0];

                                        if (namespaces.TryGetValue(prefix, out var namespaceValue))
                                        {
                                            entry.SetContentType(namespaceValue);
                                            entry.SetPrefix(prefix);
                                            entry.SetLocalName(parts[1]);
                                        }
                                    }

                                    this.entries.Add(entry);
                                }
                        }
                    }
                }
            }
        }
    }

    // ReSharper disable once SuggestBaseTypeForParameter
    private static void ApplyProperty(XElementHandle element, ContentTypeEntry entry)
    {
        // A fresh property replaces any earlier one, named by the entry's local name, which may be
        // null.
        entry.SetProperty(new ContentTypeProperty());
        entry.GetProperty().cqbh(entry.GetLocalName());

        if (element.TryGetAttribute(StringTable.GetLabel(-535622161), out int intValue))
            entry.GetProperty().cqbf(intValue);

        // The first flag label wins and is stored inverted; the second is consulted only when the
        // first is absent and is stored as read. Missing attributes leave the property's defaults.
        if (element.TryGetAttribute(StringTable.GetLabel(-535799661), out bool firstFlag))
            entry.GetProperty().cqby(!firstFlag);
        else if (element.TryGetAttribute(StringTable.GetLabel(-535088066), out bool secondFlag))
            entry.GetProperty().cqby(secondFlag);
        if (element.TryGetAttribute(StringTable.GetLabel(-535713030), out bool thirdFlag))
            entry.GetProperty().cqbv(thirdFlag);
        if (element.TryGetAttribute(StringTable.GetLabel(-535088083), out bool fourthFlag))
            entry.GetProperty().cqbx(fourthFlag);
        if (element.TryGetAttribute(StringTable.GetLabel(-535094656), out bool fifthFlag))
            entry.GetProperty().cqbt(fifthFlag);

        entry.GetProperty().cqca(element[StringTable.GetLabel(-535799459)]);
        entry.GetProperty().cqbn(element[StringTable.GetLabel(-535819590)]);
        entry.GetProperty().cqbp(element[StringTable.GetLabel(-535590226)]);
        entry.GetProperty().cqbr(element[StringTable.GetLabel(-535088036)]);
        entry.GetProperty().cqbj(element[StringTable.GetLabel(-535088041)]);
        entry.GetProperty().cqbl(element[StringTable.GetLabel(-535088007)]);

        entry.GetProperty().cqca(element[StringTable.GetLabel(-535799459)]);

        {
            // The type comes from a grandchild found by two first-match searches. When cuzv holds
            // for the resulting Type and ':', cqbz is called again with the segment after the
            // colon, so "p:t" becomes "t".
            if (TryFindChild(element, node => node.GetLocalName() == StringTable.GetLabel(-535087937), out var outer))
            {
                if (TryFindChild(outer.Value, node => node.GetLocalName() == StringTable.GetLabel(-535087968), out var inner))
                {
                    entry.GetProperty().cqbz(inner.Value[StringTable.GetLabel(-535373025)]);
                    if (StringHelper.cuzv(entry.GetProperty().Type, ':'))
                        entry.GetProperty().cqbz(entry.GetProperty().Type.Split(':')[1]);
                }
            }
        }
    }

    private static bool TryFindChild(XElementHandle element, Func<XElementHandle, bool> predicate, out XElementHandle? result)
    {
        // Returns the first child the predicate accepts and stops there. When none does, result
        // stays null and the method returns false.
        result = null;

        using (var enumerator = element.TakeNodes().blqj())
            // ReSharper disable once PossibleNullReferenceException
            while (enumerator.MoveNext())
            {
                var child = enumerator.Current;
                if (!predicate(child))
                    continue;

                result = child;
                break;
            }

        return result != null;
    }

    /// <summary>
    /// Mutable record of one schema entry, in which a non-null property also serves as the claimed
    /// marker for ReadOverrides.
    /// </summary>
    internal sealed class ContentTypeEntry
    {
        private string localName;
        private int? position;
        private string partName;
        private string contentType;
        private string prefix;
        private ContentTypeProperty property;

        public string GetLocalName()
        {
            return this.localName;
        }

        public void SetLocalName(string value)
        {
            this.localName = value;
        }

        public int? GetPosition()
        {
            return this.position;
        }

        public void SetPosition(int? value)
        {
            this.position = value;
        }

        public string GetPartName()
        {
            return this.partName;
        }

        public void SetPartName(string value)
        {
            this.partName = value;
        }

        public string GetContentType()
        {
            return this.contentType;
        }

        public void SetContentType(string value)
        {
            this.contentType = value;
        }

        public string GetPrefix()
        {
            return this.prefix;
        }

        public void SetPrefix(string value)
        {
            this.prefix = value;
        }

        public ContentTypeProperty GetProperty()
        {
            return this.property;
        }

        public void SetProperty(ContentTypeProperty value)
        {
            this.property = value;
        }
    }
}
