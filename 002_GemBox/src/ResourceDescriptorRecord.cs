/// <summary>
/// A WMF record holding a lookup-table descriptor and a raw byte payload. Its description includes
/// the descriptor's own text plus one formatted payload line. Registering resources adds the
/// default preset brush.
/// </summary>
internal sealed class ResourceDescriptorRecord : WmfRecord2
{
	private LookupTableBox descriptor;
	private byte[] payload;

	public ResourceDescriptorRecord()
	{
		return;
	}

	public LookupTableBox GetDescriptor() => this.descriptor;

	public void SetDescriptor(LookupTableBox value)
	{
		this.descriptor = value;
		return;
	}

	public byte[] GetPayload() => this.payload;

	public void SetPayload(byte[] value)
	{
		this.payload = value;
		return;
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		// The descriptor must be set before a description is requested, or this call throws.
		this.GetDescriptor().Describe(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898315950) + TextEncodings.FormatBytes(this.GetPayload()));
		return;
	}

	public override void RegisterResources(DrawingContext2 objectInfo)
	{
		objectInfo.AddResource<Brush4>(PresetColors.Default);
	}
}
