/// <summary>
/// Loads layout data from a compound storage whose streams are decoded with an encoding the caller
/// picks. Named streams are read fully into memory and handed to an ExtendedBinaryReader, either
/// for an elo record to fill itself or for CloneableBase to build a RowRecord or ItemCollection,
/// while the config stream is decoded as plain text. ImportLayout links a config item to a layout,
/// a writable item and a region by name, creating the last two when absent. It then reads the
/// layout's stream into a MimeEntity and deletes that stream. Name lookups retry under several code
/// pages, so a name read with the wrong encoding can still match.
/// </summary>
internal static class LegacyLayoutReader
{
    /// <summary>
    /// Tried in this order when a direct name match fails, and the first code page whose decoding
    /// matches wins; on .NET Core these code pages resolve only once a provider such as
    /// CodePagesEncodingProvider is registered, otherwise this initializer throws.
    /// </summary>
    private static readonly System.Collections.Generic.IList<System.Text.Encoding> FallbackEncodings =
        new System.Text.Encoding[]
        {
            System.Text.Encoding.GetEncoding(1252), System.Text.Encoding.GetEncoding(874),
            System.Text.Encoding.GetEncoding(1250), System.Text.Encoding.GetEncoding(1251),
            System.Text.Encoding.GetEncoding(1253), System.Text.Encoding.GetEncoding(1254),
            System.Text.Encoding.GetEncoding(1255), System.Text.Encoding.GetEncoding(1256),
            System.Text.Encoding.GetEncoding(1257), System.Text.Encoding.GetEncoding(1258),
            System.Text.Encoding.GetEncoding(932), System.Text.Encoding.GetEncoding(949),
            System.Text.Encoding.GetEncoding(936), System.Text.Encoding.GetEncoding(950),
            System.Text.Encoding.GetEncoding(1361)
        };

    /// <summary>
    /// Deletes CompoundFile entries whose __n6f32276defb12aad013cbbe5() value starts with a fixed
    /// StringTable prefix, compared ordinally; other kinds of directory entry are left in place.
    /// </summary>
    private static void RemoveMarkedEntries(CompoundStorage storage)
    {
        using (RedBlackTree.NodeEnumerator enumerator = storage.GetDirectory().GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DirectoryEntry entry = enumerator.Current;
                CompoundFile file = entry as CompoundFile;
                if (file != null && file.__n6f32276defb12aad013cbbe5().StartsWith(StringTable.bvwc(-1061035208), System.StringComparison.Ordinal))
                {
                    DirectoryEntry removed;
                    storage.GetDirectory().Remove(entry, out removed);
                }
            }
        }
    }

    private static void ReadRecord<T>(BlobStream blob, T record, System.Text.Encoding encoding) where T : elo
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(blob.ReadAll()))
        {
            ExtendedBinaryReader reader = new ExtendedBinaryReader(stream, encoding);
            // The record fills itself from the whole blob, with string data decoded through the
            // encoding given to the reader.
            record.__n3feeae33f01038b13b820d0b(reader);
        }
    }

    private static T ReadPackedRecord<T>(BlobStream blob, System.Text.Encoding encoding) where T : elo, new()
    {
        T record = new T();
        ReadPackedRecord(blob, record, encoding);
        return record;
    }

    private static void ReadPackedRecord<T>(BlobStream blob, T record, System.Text.Encoding encoding) where T : elo
    {
        // The only difference from ReadRecord is that the bytes pass through StreamUtil.aynr
        // before the record reads them.
        using (System.IO.MemoryStream stream = StreamUtil.aynr(new System.ArraySegment<byte>(blob.ReadAll())))
        {
            ExtendedBinaryReader reader = new ExtendedBinaryReader(stream, encoding);
            record.__n3feeae33f01038b13b820d0b(reader);
        }
    }

    private static ConfigFile ReadConfig(Document3 document, System.Text.Encoding encoding)
    {
        return ConfigFile.FromText(encoding.GetString(document.xtz().OpenStream(StringTable.bvwc(-1061035251)).ReadAll()));
    }

    private static RowRecord ReadRowRecord(Document3 document, System.Text.Encoding encoding)
    {
        // A missing stream yields null, whereas ReadConfig and ReadItemCollection call OpenStream
        // with no such check.
        if (!document.xtz().TryOpenStream(StringTable.bvwc(-1061035261), out BlobStream blob)) return null;
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(blob.ReadAll()))
        using (ExtendedBinaryReader reader = new ExtendedBinaryReader(stream, encoding))
            return CloneableBase<RowRecord>.wgb(reader);
    }

    private static ItemCollection ReadItemCollection(Document3 document, System.Text.Encoding encoding)
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(document.xtz().OpenStream(StringTable.bvwc(-1061035245)).ReadAll()))
        using (ExtendedBinaryReader reader = new ExtendedBinaryReader(stream, encoding))
            return CloneableBase<ItemCollection>.wgb(reader);
    }

    private static bool FindByName<T>(
        System.Collections.Generic.ICollection<T> items,
        string key,
        System.Func<T, string> selector,
        bool throwIfMissing,
        System.Text.Encoding encoding,
        out T found)
    {
        // A case-insensitive exact match comes first and returns true, meaning the stored name
        // needs no change.
        found = System.Linq.Enumerable.FirstOrDefault(items, item => selector(item).Equals(key, System.StringComparison.OrdinalIgnoreCase));
        if (found != null)
            return true;

        // Names that differ only by case make ToDictionary throw, so they must be unique ignoring
        // case.
        System.Collections.Generic.Dictionary<string, T> byName =
            System.Linq.Enumerable.ToDictionary(items, selector, System.StringComparer.OrdinalIgnoreCase);

        // For example, a key "é" encodes under 1252 as 0xE9, which decodes under 1251 as "й", so
        // an item stored as "й" would be found.
        byte[] keyBytes = encoding.GetBytes(key);

        foreach (System.Text.Encoding fallback in FallbackEncodings)
        {
            string decoded = fallback.GetString(keyBytes);
            if (byName.TryGetValue(decoded, out found))
                return false;
        }

        // On a full miss TryGetValue has left found at its default, and true is returned so the
        // caller creates the item itself.
        if (!throwIfMissing)
            return true;

        throw new System.Collections.Generic.KeyNotFoundException(
            StringTable.bvwc(-1061035165) + key + StringTable.bvwc(-1061035151));
    }

    private static DocumentReference ImportLayout(CompoundStorage storage, Workbook workbook, ConfigFile.Item item, System.Text.Encoding encoding)
    {
        string name = item.GetName();
        jdx layout;
        IWritableItem writableItem;
        ConfigFile.Region region;
        // Non-short-circuit | makes all three lookups run and assign their out values; only the
        // layout lookup throws when nothing matches.
        bool needsRename =
            !FindByName(workbook.alcu().pib().awnr(), name, entry => entry.cfyw.attc(), true, encoding, out layout)
            | !FindByName(workbook.alcs().ajwu().GetItems(), name, entry => entry.bdcg(), false, encoding, out writableItem)
            | !FindByName(workbook.alcs().ajws().GetRegions(), name, entry => entry.GetName(), false, encoding, out region);

        // A missing writable item is created under the key's spelling and registered in the
        // workbook.
        if (writableItem == null)
        {
            writableItem = new IWritableItem(name, layout.bywh().bqmx());
            workbook.alcs().ajwu().GetItems().Add(writableItem);
        }

        if (region == null)
        {
            region = ConfigFile.Region.Named(name);
            workbook.alcs().ajws().GetRegions().Add(region);
        }

        MimeEntity entity = new MimeEntity(layout.bywl().pya());
        // The layout's stream must be read before DeleteEntry removes it from storage.
        ReadRecord(storage.OpenStream(layout.bywh().bqmx()), entity, encoding);
        storage.DeleteEntry(layout.bywh().bqmx());
        DocumentReference reference = new DocumentReference(entity, layout, writableItem, item, region);
        // Rename applies only when at least one lookup matched through a fallback encoding.
        if (needsRename)
            reference.Rename(layout.bywh().bqmx());
        return reference;
    }

    /// <summary>
    /// Builds an Element3 from a config item.
    /// </summary>
    public delegate Element3 ItemBuilder(ConfigFile.Item item);
}
