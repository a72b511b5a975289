/*
 * Keeps a tree element as a fixed 128-byte buffer: a label of up to 31 UTF-16 characters at bytes
 * 0 to 63, its byte length at 64, two flag bytes, link indexes, a 16-byte attachment and several
 * 32-bit fields, each reached through a field object at a fixed offset. One constructor starts
 * from defaults and the other copies an existing buffer and decodes the label from it. Setters
 * write into the buffer at once, so WriteBuffer emits the current state. Parent and next are kept
 * both as object references and as stored indexes, with -1 meaning no link.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using Syst9=System.Math;
using Syst43=System.Array;

internal abstract class Element4 : ITreeNode2, IIndexedCollection {

	private String label;

	private ShortField labelLength;
	private FlagCell primaryFlag;
	private FlagCell secondaryFlag;
	private ByteSegment2 previousLink;
	private ByteSegment2 nextLink;
	private ByteSegment2 stateValue;
	private ByteStorage attachment;
	private ByteSegment2 reservedValue;
	private ByteSegment2 firstLow;
	private ByteSegment2 firstHigh;
	private ByteSegment2 secondLow;
	private ByteSegment2 secondHigh;
	private ByteSegment2 sizeValue;
	private ByteSegment2 state;

	private byte[] buffer;

	/// <summary>
	/// Position of this element; -1 until set, and copied into other elements' link fields when
	/// they point at this one.
	/// </summary>
	private int index;

	private ITreeNode2 next;
	private ITreeNode2 parent;


    public abstract void Validate();

    protected Element4()
    {
        buffer = new byte[128];
        


        for (int i = 0; i < buffer.Length; i++)
        {
            buffer[i] = 0;
        }

        // Both link fields and the field at 76 start at -1, meaning no link, and the numeric
        // fields start at zero.
        labelLength = new ShortField(64);
        primaryFlag = new FlagCell(66);
        secondaryFlag = new FlagCell(67);
        previousLink = new ByteSegment2(68, -1, buffer);
        nextLink = new ByteSegment2(72, -1, buffer);
        stateValue = new ByteSegment2(76, -1, buffer);
        attachment = new ByteStorage(buffer, 80);
        reservedValue = new ByteSegment2(96, 0, buffer);
        firstLow = new ByteSegment2(100, 0, buffer);
        firstHigh = new ByteSegment2(104, 0, buffer);
        secondLow = new ByteSegment2(108, 0, buffer);
        secondHigh = new ByteSegment2(112, 0, buffer);
        sizeValue = new ByteSegment2(116);
        state = new ByteSegment2(120, 0, buffer);

        index = -1;
        SetLabel(string.Empty);
        SetNext(null);
        SetParent(null);
    }

    protected Element4(int elementIndex, byte[] data, int offset)
    {
        buffer = new byte[128];
        // Array.Copy throws if fewer than 128 bytes remain after offset.
        Syst43.Copy(data, offset, buffer, 0, 128);

        labelLength = new ShortField(64, buffer);
        primaryFlag = new FlagCell(66, buffer);
        secondaryFlag = new FlagCell(67, buffer);
        previousLink = new ByteSegment2(68, buffer);
        nextLink = new ByteSegment2(72, buffer);
        stateValue = new ByteSegment2(76, buffer);
        attachment = new ByteStorage(buffer, 80);
        reservedValue = new ByteSegment2(96, 0, buffer);
        firstLow = new ByteSegment2(100, buffer);
        firstHigh = new ByteSegment2(104, buffer);
        secondLow = new ByteSegment2(108, buffer);
        secondHigh = new ByteSegment2(112, buffer);
        sizeValue = new ByteSegment2(116, buffer);
        state = new ByteSegment2(120, buffer);

        index = elementIndex;

        // The stored length counts bytes including one terminating character, so e.g. 12 gives 5
        // characters, and any value below 4 gives an empty label.
        int i = labelLength.GetValue() / 2 - 1;
        if (i < 1)
        {
            label = string.Empty;
        }
        else
        {
            char[] chars = new char[i];
            int j = 0;
            for (int k = 0; k < i; k++)
            {
                // Characters are read as 16-bit values at even offsets starting from byte 0.
                chars[k] = (char)new ShortField(j, buffer).GetValue();
                j += 2;
            }
            label = new string(chars, 0, i);
        }
        // Only the indexes come from the buffer; the object references stay null until SetParent
        // or SetNext is called.
        this.next = null;
        this.parent = null;
    }

    public void WriteBuffer(Stream stream)
    {
        stream.Write(buffer, 0, buffer.Length);
    }

    public void SetSizeValue(int value)
    {
        sizeValue.Store(value, buffer);
    }

    public int GetSizeValue()
    {
        return sizeValue.GetCrc();
    }

    /// <summary>
    /// Tests the value of the state field at byte 120, not sizeValue.
    /// </summary>
    public bool HasSmallSize()
    {
        return IsSmallSize(state.GetCrc());
    }

    public static bool IsSmallSize(int value)
    {
        // e.g. 4095 counts as small and 4096 does not.
        return value < 4096;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(String value)
    {
        char[] chars = value.ToCharArray();
        // Longer labels are cut to 31 characters, which leaves at least one zero slot of the 32.
        int j = Syst9.Min(chars.Length, 31);
        label = new string(chars, 0, j);
        short position = 0;
        int k = 0;
        for (; k < j; k++)
        {
            ShortField.Write(position, (short)chars[k], ref buffer);
            position += 2;
        }
        // Zero-fills the remaining slots so that no characters of a previous, longer label remain.
        for (; k < 32; k++)
        {
            ShortField.Write(position, 0, ref buffer);
            position += 2;
        }
        // Stores the byte length including one terminator; e.g. "abc" stores 8 and an empty label
        // stores 2.
        labelLength.SetAndWrite((short)((j + 1) * 2), ref buffer);
    }

    public virtual bool IsSpecial()
    {
        return false;
    }

    public ByteStorage GetAttachment()
    {
        return attachment;
    }

    public void SetAttachment(ByteStorage value)
    {
        attachment = value;
        // Null clears bytes 80 to 95; otherwise the new attachment is copied into that range.
        if (value == null)
        {
            for (int i = 80; i < 96; i++)
            {
                buffer[i] = 0;
            }
            return;
        }
        value.WriteTo(buffer, 80);
    }

    public void SetPrimaryFlag(byte value)
    {
        primaryFlag.SetValue(value, buffer);
    }

    public void SetSecondaryFlag(byte value)
    {
        secondaryFlag.SetValue(value, buffer);
    }

    public void SetStateValue(int value)
    {
        stateValue.Store(value, buffer);
    }

    public int GetStateValue()
    {
        return stateValue.GetCrc();
    }

    public virtual void SetState(int value)
    {
        state.Store(value, buffer);
    }

    public virtual int GetState()
    {
        return state.GetCrc();
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public int GetNextLinkValue()
    {
        return nextLink.GetCrc();
    }

    public int GetPreviousLinkValue()
    {
        return previousLink.GetCrc();
    }

    public static bool HasLink(int value)
    {
        return value != -1;
    }

    /// <summary>
    /// Stores the parent's index at byte 68, or -1 for null. A non-null node must be an Element4,
    /// and its index is copied at this moment, so a later SetIndex on that node does not update
    /// this buffer.
    /// </summary>
    [SpecialName]
    public void SetParent(ITreeNode2 node)
    {
        this.parent = node;
        previousLink.Store((node == null) ? -1 : ((Element4)node).GetIndex(),
                buffer);
    }

    [SpecialName]
    public ITreeNode2 GetParent()
    {
        return this.parent;
    }

    /// <summary>
    /// Works like SetParent but stores the index at byte 72.
    /// </summary>
    [SpecialName]
    public void SetNext(ITreeNode2 node)
    {
        this.next = node;
        nextLink.Store((node == null) ? -1 : ((Element4)node).GetIndex(),
                buffer);
    }

    [SpecialName]
    public ITreeNode2 GetNext()
    {
        return this.next;
    }

    [SpecialName]
    public Array GetArray()
    {
        string[] lines = new string[5];
        lines.SetValue(StringTable.GetLabel(-535707925)
                + GetLabel() + StringTable.GetLabel(-535720286), 0);
        lines.SetValue(StringTable.GetLabel(-535708141)
                + primaryFlag.GetValue().ToString(), 1);
        lines.SetValue(StringTable.GetLabel(-535708102)
                + secondaryFlag.GetValue().ToString(), 2);
        // Joins the high and low fields into one long, keeping only the low 16 bits of the low
        // field; e.g. high 1 and low 0x12345 give 4294967296 + 0x2345 = 4294976325.
        long j = firstHigh.GetCrc();
        j <<= 32;
        j += firstLow.GetCrc() & 0xFFFFL;
        lines.SetValue(StringTable.GetLabel(-535708127) + j, 3);
        j = secondHigh.GetCrc();
        j <<= 32;
        j += secondLow.GetCrc() & 0xFFFFL;
        lines.SetValue(StringTable.GetLabel(-535708088) + j, 4);
        return lines;
    }

    [SpecialName]
    public IEnumerator GetUntypedEnumerator()
    {
        // Enumerates nothing, since the element exposes no items.
        return ArrayList.ReadOnly(new ArrayList()).GetEnumerator();
    }

    [SpecialName]
    public bool IsReadOnlyFlag()
    {
        return true;
    }

    [SpecialName]
    public string GetName()
    {
        // Wraps the label in a fixed prefix and a closing double quote.
        StringBuilder builder = new StringBuilder(StringTable.GetLabel(-535708033));
        builder.Append(GetLabel()).Append('"');
        return builder.ToString();
    }
}
