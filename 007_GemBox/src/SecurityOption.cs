/// <summary>
/// Immutable pair, built only inside the assembly, of an enabled flag and a CertificateInfo2 value
/// held as mode.
/// </summary>
internal sealed class SecurityOption
{
	internal SecurityOption(bool enabled, CertificateInfo2 mode)
	{
		this.enabled = enabled;
		this.mode = mode;
	}

	public bool GetEnabled()
	{
		return this.enabled;
	}

	public CertificateInfo2 GetMode()
	{
		return this.mode;
	}

	private readonly bool enabled;

	private readonly CertificateInfo2 mode;
}
