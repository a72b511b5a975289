using System;
using System.IO;
using System.Runtime.InteropServices;
internal sealed class CredentialAuthenticationModule : System.Net.IAuthenticationModule
{
	public CredentialAuthenticationModule()
	{
	}
	/// <summary>
	/// Returning false means the module only answers a server challenge; it is never asked to send
	/// credentials up front.
	/// </summary>
	public bool CanPreAuthenticate
	{
		get
		{
			return false;
		}
	}
	public string AuthenticationType
	{
		get
		{
			return StringPool.GetString(-1530307681);
		}
	}
	/// <summary>
	/// Returns null, which lets other modules try, unless the credential found for this URI and
	/// authentication type is an EncodedCredential. That credential's Password() value becomes the
	/// whole authorization header.
	/// </summary>
	public System.Net.Authorization Authenticate(string challenge, System.Net.WebRequest request, System.Net.ICredentials credentials)
	{
		EncodedCredential credential = credentials.GetCredential(request.RequestUri, this.AuthenticationType) as EncodedCredential;
		if (credential == null)
		{
			return null;
		}
		if (!CredentialAuthenticationModule.IsChallengeSupported(challenge))
		{
			return null;
		}
		return new System.Net.Authorization(credential.Password());
	}
	public System.Net.Authorization PreAuthenticate(System.Net.WebRequest request, System.Net.ICredentials credentials)
	{
		return null;
	}
	private static bool IsChallengeSupported(string challenge)
	{
		return true;
	}
}
