/*
 * Network credential holding a user name and a refresh token; the constructor prefixes the token
 * with Resources.RefreshTokenPrefix when it lacks it.
 */
#nullable disable

internal
sealed class EncodedCredential : System.Net.NetworkCredential
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private string refreshToken;


	public EncodedCredential(string userName, string refreshToken)
	{
		this.UserName = userName;
		// The prefix is added only when absent, so an already prefixed token is not doubled; a
		// null token throws on StartsWith.
		this.SetPassword(refreshToken.StartsWith(Resources.RefreshTokenPrefix, System.StringComparison.Ordinal) ? refreshToken : Resources.RefreshTokenPrefix + refreshToken);
	}


	/// <summary>
	/// Hides the inherited Password property with a method returning the stored token, not the base
	/// class's password value.
	/// </summary>
	public new string Password()
	{
		return this.refreshToken;
	}

	public void SetPassword(string value)
	{
		this.refreshToken = value;
	}
}
