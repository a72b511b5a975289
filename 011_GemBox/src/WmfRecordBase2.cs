/*
 * Base for serializable WMF records. It supplies a fixed size read from a SizeAttribute on the
 * concrete type, and a detail string that starts with the type name and is extended through
 * AppendDetails overrides.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

internal abstract class WmfRecordBase2 : IBinarySerializable
{

    public abstract void Read(BinaryReader reader);
    public abstract void Write(BinaryWriter writer);

    protected WmfRecordBase2()
    {
    }

    public virtual int GetSize()
    {
        // Looks up the attribute on the runtime type on every call. A missing attribute throws
        // FormatException and a variable size throws NotSupportedException, so such types need
        // their own GetSize.
        SizeAttribute sizeAttribute = Attribute.GetCustomAttributes(base.GetType()).FirstOrDefault((Attribute attribute) => attribute is SizeAttribute) as SizeAttribute;
        if (sizeAttribute == null)
        {
            throw new FormatException(StringTable.GetString(-1060896504) + base.GetType().ToString() + StringTable.GetString(-1060896410));
        }
        if (sizeAttribute.SizeIsVariable)
        {
            throw new NotSupportedException();
        }
        return sizeAttribute.Size;
    }

    public string ToDetailString()
    {
        StringBuilder builder = new StringBuilder();
        AppendDetails(builder);
        return builder.ToString();
    }

    public virtual void AppendDetails(StringBuilder builder)
    {
        // Writes the runtime type's name on its own line, so overrides that call this first append
        // their fields after it.
        builder.AppendFormat(StringTable.GetString(-1060896420), base.GetType().Name).AppendLine();
    }

}
