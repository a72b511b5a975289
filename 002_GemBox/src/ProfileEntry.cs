/// <summary>
/// Pairs an enabled flag with a CertificateInfo, both fixed at construction and exposed through
/// getters.
/// </summary>
internal sealed class ProfileEntry
{
	#region Fields

	private readonly bool enabled;
	private readonly CertificateInfo profile;

	#endregion

	internal ProfileEntry(bool enabled, CertificateInfo profile)
	{
		this.enabled = enabled;
		this.profile = profile;
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public CertificateInfo GetProfile()
	{
		return profile;
	}
}
