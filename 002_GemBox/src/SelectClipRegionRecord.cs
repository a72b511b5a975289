using System.IO;
using System.Text;
using External.Wmf;

/// <summary>
/// This function selects a clipping region from a playback device context.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_SELECTCLIPREGION, Size = 4)]
sealed class SelectClipRegionRecord : WmfRecord2 {
	/// <summary>
	/// The record's only parameter, a 16-bit index into the object table.
	/// </summary>
	ushort _index;

	/// <summary>
	/// Index into the object table of the object to select.
	/// </summary>
	public ushort GetClipRegionIndex() {
		return _index;
	}

	public void SetClipRegionIndex(ushort index) {
		_index = index;
	}

	public override void Read(BinaryReader reader) {
		SetClipRegionIndex(reader.ReadUInt16());
	}

	/// <summary>
	/// Writes record into stream.
	/// </summary>
	/// <param name="writer">Binary writer.</param>
	public override void Write(BinaryWriter writer) {
		// The base part is written first, and the index must follow it.
		base.Write(writer);
		writer.Write(this.GetClipRegionIndex());
	}

	protected override void AppendDescription(StringBuilder sb) {
		base.AppendDescription(sb);
		sb.AppendLine("Index: " + this.GetClipRegionIndex().ToString());
	}

	/// <summary>
	/// Addition information to the factory object.
	/// </summary>
	/// <param name="factory">Information about factory.</param>
	public override void AfterFactory(DrawingContext2 factory) {
		// Tells the factory which object table entry this record selects.
		factory.TrackResource(this.GetClipRegionIndex());
	}
} // END OF CLASS SelectClipRegionRecord
