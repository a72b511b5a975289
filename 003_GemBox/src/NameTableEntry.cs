/// <summary>
/// Reads a shading-descriptor record as ints in this order: shading type, bits per coordinate,
/// function id and color-space code. Next come the component count (0 becomes 40, and the count is
/// also used as bits per component) and the background id, and then a long is skipped. If the next
/// int is 16, it becomes the entry index and the name is empty. Otherwise its low and high 16-bit
/// halves begin a name that runs to a zero short, and the int after that is the index. Write
/// reserves 4 bytes for the length, writes the fields and a zero-terminated name, then fills in the
/// length excluding those 4 bytes.
/// </summary>
internal class NameTableEntry : ShadingDescriptor, IPostWriter {
    private int entryIndex;

    protected NameTableEntry(IBinaryReader reader) {
        SetShadingType(reader.ReadInt());
        SetBitsPerCoordinate(reader.ReadInt());
        SetFunction(dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd.FindById(reader.ReadInt()));
        SetColorSpace(dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd.FindByCode(reader.ReadInt()));
        int colorComponents = reader.ReadInt();
        if (colorComponents == 0) {
            colorComponents = 40;
        }
        SetColorComponents(colorComponents);
        SetBitsPerComponent(GetColorComponents());
        SetBackground(TokenKind.FromId(reader.ReadInt()));
        reader.ReadLong();
        int firstWord = reader.ReadInt();
        if (firstWord == 16) {
            SetEntryIndex(firstWord);
            SetName(string.Empty);
        } else {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append((char)(short)firstWord).Append((char)(firstWord >> 16));
            while (true) {
                char value = (char)reader.ReadShort();
                if (value == '\0') {
                    break;
                }
                stringBuilder.Append(value);
            }
            SetName(stringBuilder.ToString());
            SetEntryIndex(reader.ReadInt());
        }
        SetExtend(BoxFlags.bmpu);
        SetData(null);
    }

    protected NameTableEntry(dje_zQAX99RDAYEYN2R52U6WQXP72VVEVSASACNLUXMN2_ejd function, dje_zJN5TV8QG2NP2N3BLEEX3CWWS96Y6SJAQMMZ58J3Y_ejd colorSpace, int colorComponents, int bitsPerComponent, BoxFlags? extend) {
        SetFunction(function);
        SetColorSpace(colorSpace);
        SetColorComponents(colorComponents);
        SetBitsPerComponent(bitsPerComponent);
        SetBackground(function.daur);
        SetShadingType(ObjectRecord2.PrimaryFlag.cnhx(0, true) | ObjectRecord2.ReservedFlag.cnhx(0, function.daur.HasValue && function.daur == TokenKind.dbad));
    }

    internal int GetEntryIndex() {
        return entryIndex;
    }

    internal void SetEntryIndex(int value) {
        entryIndex = value;
    }

    public void Write(BinaryWriter2 writer) {
        int start = writer.bfzp();
        BiffWriter lengthOutput = writer.CreateDelayedOutput(4);
        writer.WriteInt(GetShadingType());
        writer.WriteInt(0);
        writer.WriteInt(GetFunction().daut);
        writer.WriteInt(GetColorSpace().Id);
        writer.WriteInt(GetColorComponents());
        writer.WriteInt(GetBackground().Value.dbaf);
        writer.WriteInt(0);
        writer.WriteInt(0);
        string name = GetName();
        if (name == null) {
            name = GetBackground().Value.dbag;
        }
        writer.Write(ByteConverter.mwl(name));
        writer.WriteShort(0);
        int length = writer.bfzp() - start - 4;
        lengthOutput.WriteInt(length);
    }
}
