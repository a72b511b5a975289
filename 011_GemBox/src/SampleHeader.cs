/*
 * Tagged header record whose body is the shared signature value, a 32-bit version and a 16-bit
 * flags value, written in that order. The tag and signature are static checksums shared by all
 * instances.
 */
using System.IO;

internal sealed partial class SampleHeader : TaggedRecord<SampleHeader>
{
	/// <summary>Constructs new instance of SampleHeader.</summary>
	public SampleHeader() : base(tag)
	{
	}
	
	static SampleHeader()
	{
		tag = new Checksums<ushort>.Checksum(StringLookup.Get(-693174557), 9);
		signature = new Checksums<uint>.Checksum(StringLookup.Get(-693461301), 4u);
	}
	
	public uint Version()
	{
		return version;
	}
	public void Version(uint value)
	{
		version = value;
	}
	public ushort Flags()
	{
		return flags;
	}
	public void Flags(ushort value)
	{
		flags = value;
	}
	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(signature.Value());
		writer.Write(Version());
		writer.Write(Flags());
	}
	
	public static SampleHeader CreateDefault()
	{
		var result = new SampleHeader();
		// Seeds the record's data with the shared tag value before version and flags are set.
		result.InitializeData(tag.Value());
		result.Version(1699446224u);
		result.Flags(1);
		return result;
	}
}
