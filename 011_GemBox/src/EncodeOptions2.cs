/// <summary>
/// Holds an enabled flag, an item selection and a mask that starts with all 32 bits set; ReadAsync
/// rejects a null stream, then runs AsyncReader with a context built from the render context and
/// these settings.
/// </summary>
internal sealed class EncodeOptions2 : EncoderBase, IPermissionSettings, IPackageReader
{
	private bool isEnabled;
	private ItemSelection scope;
	private uint mask = 4294967295u;

	public EncodeOptions2 ()
	{
	}

	public bool GetIsEnabled ()
	{
		return this.isEnabled;
	}
	public void SetIsEnabled (bool a)
	{
		this.isEnabled = a;
	}
	public ItemSelection GetScope ()
	{
		return this.scope;
	}
	public void SetEncoder (ItemSelection a)
	{
		this.scope = a;
	}
	public uint GetMask ()
	{
		return this.mask;
	}
	public void SetMask (uint a)
	{
		this.mask = a;
	}

	public EncodeResult ReadAsync (RenderContext2 a, System.IO.Stream b, System.Threading.CancellationToken c)
	{
		Guard.NotNull<System.IO.Stream> (b, StringTable.Get (-1060723926));
		return AsyncReader.Run (new EncodeContext (a, this), a, b, c);
	}

}
