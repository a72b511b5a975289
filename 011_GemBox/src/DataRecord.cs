/// <summary>
/// Holds a 12-byte record header and moves it to and from binary streams. The fields are a 32-bit
/// size followed by 16-bit flags, count, version and kind, in that order. Read throws
/// FormatException unless the stored version equals 1. Write always emits all five fields, with the
/// version fixed at 1. AppendDetails adds one labelled line per field after the base class's
/// details.
/// </summary>
[SizeAttribute (Size = 12)]
internal sealed class DataRecord : WmfRecordBase2, IRecord2, IBinarySerializable
{

	private uint size;
	private ushort flags;
	private ushort count;
	private RecordKind kind;

	/// <summary>
	/// Starts size at 12, the byte length of all five fields, so a record read with b set to false
	/// still reports that length.
	/// </summary>
	public DataRecord ()
	{
		this.SetSize (12);
	}

	public uint GetSize2 ()
	{
		return this.size;
	}
	public void SetSize (uint a)
	{
		this.size = a;
	}


	public ushort GetFlags ()
	{
		return this.flags;
	}
	public void SetFlags (ushort a)
	{
		this.flags = a;
	}


	public ushort GetCount ()
	{
		return this.count;
	}
	public void SetCount (ushort a)
	{
		this.count = a;
	}


	public ushort GetVersion ()
	{
		return 1;
	}

	public RecordKind GetKind ()
	{
		return this.kind;
	}
	public void SetKind (RecordKind a)
	{
		this.kind = a;
	}

	public override void Read (System.IO.BinaryReader a)
	{
		this.Read (a, true);
	}
	/// <summary>
	/// When b is false the size field is not read and size keeps its prior value; the other four
	/// fields are still read in stream order.
	/// </summary>
	public void Read (System.IO.BinaryReader a, bool b)
	{
		if (b) {
			this.SetSize (a.ReadUInt32 ());
		}
		this.SetFlags (a.ReadUInt16 ());
		this.SetCount (a.ReadUInt16 ());
		if (a.ReadUInt16 () != this.GetVersion ()) {
			throw new FormatException (StringTable.Get (-1060893501));
		}
		this.SetKind ((RecordKind)a.ReadUInt16 ());
	}

	public override void Write (System.IO.BinaryWriter a)
	{
		a.Write (this.GetSize2 ());
		a.Write (this.GetFlags ());
		a.Write (this.GetCount ());
		a.Write (this.GetVersion ());
		a.Write ((ushort)this.GetKind ());
	}

	public override void AppendDetails (System.Text.StringBuilder a)
	{
		base.AppendDetails (a);

		a.AppendLine (StringTable.Get (-1060893695) + this.GetSize2 ().ToString ());
		a.AppendLine (StringTable.Get (-1060893529) + this.GetFlags ().ToString ());
		a.AppendLine (StringTable.Get (-1060893514) + this.GetCount ().ToString ());
		a.AppendLine (StringTable.Get (-1060893550) + this.GetVersion ().ToString ());
		a.AppendLine (StringTable.Get (-1060893587) + this.GetKind ().ToString ());
	}

} // class
