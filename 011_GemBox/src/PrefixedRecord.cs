/*
 * Base for records written as a ushort code followed by a payload. ReadPrefixed creates an
 * instance and returns null when its prefix key rejects the value from uv.klb. Otherwise it reads
 * the code and then the payload. Subclasses fill in only the payload hooks, which do nothing by
 * default.
 */
using System.IO;

internal abstract partial class PrefixedRecord<T> : ReadableBase<T> where T : PrefixedRecord<T>, new()
{
    protected PrefixedRecord(clp<ushort> prefix)
    {
        this.prefix = prefix;
    }

    public virtual ushort __nceff572d724754311cb7d1d2()
    {
        return code;
    }

    public static T ReadPrefixed(BinaryReader reader)
    {
        var instance = new T();
        if (!((PrefixedRecord<T>)instance).prefix.__ndb088d443ff04b6cf5b285f0(uv.klb(reader)))
            return default(T);
        instance.__na20986181cd3e2da78905b1e(reader);
        return instance;
    }

    public override void __na20986181cd3e2da78905b1e(BinaryReader reader)
    {
        __nc6fbf01f7d93dd7d9239edc5(reader.ReadUInt16());
        ReadPayload(reader);
    }

    public override void __n77fdd95fa5af944d78e381ad(BinaryWriter writer)
    {
        // Writes the code first, mirroring the read order, so the payload always follows it.
        writer.Write(__nceff572d724754311cb7d1d2());
        WritePayload(writer);
    }

    protected virtual void ReadPayload(BinaryReader reader)
    {
    }

    protected virtual void WritePayload(BinaryWriter writer)
    {
    }
}
