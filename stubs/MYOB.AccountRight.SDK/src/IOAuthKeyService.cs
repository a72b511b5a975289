// Stand-in for the MYOB AccountRight SDK: the store that holds the OAuth tokens of a cloud connection.
using MYOB.AccountRight.SDK.Contracts;

namespace MYOB.AccountRight.SDK
{
    public interface IOAuthKeyService
    {
        OAuthTokens OAuthResponse { get; set; }
    }
}
