/*
 * Holds header fields for a stream format and validates each one as it is set. Most setters store
 * the value before checking it, so a rejected value stays stored even though the setter throws.
 * Max bits must be 9 or 12 and sets maxCodes to 2 to that power. Field width must be 6 and block
 * size must be 4096. The length, count and offset setters check their value against
 * sizeLimits.GetObjectId() divided by maxCodes. They therefore rely on sizeLimits being set and on
 * SetMaxBits having run, since maxCodes stays 0 until then.
 */
using System;

internal abstract class StreamHeaderBase
{
    protected StreamOwnerBase sizeLimits;
    private ushort maxBits;
    private ushort maxCodes;
    private ushort fieldWidth;
    private ushort fieldMax;
    private uint flags;
    private uint dataLength;
    private uint tableLength;
    private uint blockSize;
    private uint rowCount;
    private uint columnCount;
    private uint stripCount;
    private uint dataOffset;

    protected StreamHeaderBase()
    {
    }

    public ushort GetMaxBits()
    {
        return maxBits;
    }

    public void SetMaxBits(ushort value)
    {
        maxBits = value;
        // Example: 9 gives 512 and 12 gives 4096. This is computed before the check, so a rejected
        // value still updates maxCodes.
        maxCodes = (ushort)Math.Pow(2, maxBits);

        if (maxBits != 9 && maxBits != 12)
            throw new ImageFormatException(ResourceStrings.GetString(-1865397381) + maxBits);
    }

    public ushort GetMaxCodes()
    {
        return maxCodes;
    }

    public ushort GetFieldWidth()
    {
        return fieldWidth;
    }

    public void SetFieldWidth(ushort value)
    {
        fieldWidth = value;
        // Example: 6 gives 64.
        fieldMax = (ushort)Math.Pow(2, fieldWidth);

        if (fieldWidth != 6)
            throw new ImageFormatException(ResourceStrings.GetString(-1865397417) + fieldWidth);
    }

    public ushort GetFieldMax()
    {
        return fieldMax;
    }

    public uint GetFlags()
    {
        return flags;
    }

    public void SetFlags(uint value)
    {
        // maxCodes is 512 only after max bits of 9, and then flags must be 0. This setter checks
        // before storing, so a rejected value is not kept.
        if (maxCodes == 512 && value != 0)
        {
            throw new UnsupportedException(ResourceStrings.GetString(-1865397425));
        }

        flags = value;
    }

    public uint GetDataLength()
    {
        return dataLength;
    }

    public void SetDataLength(uint value)
    {
        dataLength = value;
        // Example: GetObjectId() of 1048576 with maxCodes 4096 allows values up to 256.
        if (value > this.sizeLimits.GetObjectId() / GetMaxCodes())
        {
            throw new ProcessingException3(ResourceStrings.GetString(-1865397313));
        }
    }

    public uint GetTableLength()
    {
        return tableLength;
    }

    public void SetTableLength(uint value)
    {
        tableLength = value;

        // 0xFFFFFFFE passes regardless of the limit.
        if (value > this.sizeLimits.GetObjectId() / GetMaxCodes() && value != 0xFFFFFFFE)
        {
            throw new ProcessingException3(ResourceStrings.GetString(-1865397355));
        }
    }

    public uint GetBlockSize()
    {
        return blockSize;
    }

    public void SetBlockSize(uint value)
    {
        blockSize = value;

        if (value != 4096)
            throw new ImageFormatException(ResourceStrings.GetString(-1865397366));
    }

    public uint GetRowCount()
    {
        return rowCount;
    }

    public void SetRowCount(uint value)
    {
        rowCount = value;

        if (value > this.sizeLimits.GetObjectId() / GetMaxCodes() && value != 0xFFFFFFFE)
        {
            throw new ProcessingException3(ResourceStrings.GetString(-1865397277));
        }
    }

    public uint GetColumnCount()
    {
        return columnCount;
    }

    public void SetColumnCount(uint value)
    {
        columnCount = value;

        if (value > this.sizeLimits.GetObjectId() / GetMaxCodes())
        {
            throw new ProcessingException3(ResourceStrings.GetString(-1865397286));
        }
    }

    public uint GetStripCount()
    {
        return stripCount;
    }

    public void SetStripCount(uint value)
    {
        stripCount = value;

        // Both 0xFFFFFFFE and 0xFFFFFFFF pass regardless of the limit.
        if (value > this.sizeLimits.GetObjectId() / GetMaxCodes() && value != 0xFFFFFFFE && value != 0xFFFFFFFF)
        {
            // The second message is formatted with the value, both limit inputs and 0xFFFFFFFE.
            throw new ProcessingException3(ResourceStrings.GetString(-1865397700),
                string.Format(ResourceStrings.GetString(-1865397739), value, sizeLimits.GetObjectId(), GetMaxCodes(), 0xFFFFFFFEu));
        }
    }

    public uint GetDataOffset()
    {
        return dataOffset;
    }

    public void SetDataOffset(uint value)
    {
        dataOffset = value;

        if (value > this.sizeLimits.GetObjectId() / GetMaxCodes())
        {
            throw new ProcessingException3(ResourceStrings.GetString(-1865397577));
        }
    }
}
