/// <summary>
/// Record whose written content is only the VERSION descriptor's GetDefaultValue, a uint. That
/// descriptor was built with 0u, and the record kind goes to the base constructor.
/// </summary>
internal sealed class VersionRecord : RecordBase<VersionRecord> {
	private static readonly FieldDescriptors<ushort>.Descriptor RecordKind;
	private static readonly FieldDescriptors<uint>.Descriptor VersionField;

	public VersionRecord() : base(RecordKind) {
	}

	static VersionRecord() {
		RecordKind = new FieldDescriptors<ushort>.Descriptor("LINESPACING", 37);
		VersionField = new FieldDescriptors<uint>.Descriptor("VERSION", 0u);
	}

	protected override void WriteContent(DataWriter writer) {
		writer.Write(VersionField.GetDefaultValue());
	}
}
