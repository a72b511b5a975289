/// <summary>
/// An EncryptionException2 that always passes the fixed string "identifier" to its base.
/// </summary>
internal sealed class NamedSettingType : EncryptionException2
{
	public NamedSettingType()
		: base(@"identifier")
	{
	}
}
