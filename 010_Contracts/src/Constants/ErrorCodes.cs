/*
 * Holds user-facing error message texts, not numeric codes, for license, onboarding, login,
 * lockout, client-credential and upgrade failures. Because these are const strings, C# copies them
 * into each assembly that uses them, so any changed text needs those assemblies rebuilt.
 */
namespace Contracts.Constants
{
    public static class ErrorCodes
    {
        public const string EXPIRED_OR_INVALIDATED_LICENSE = "The oblazo Synergy license has expired or been invalidated. This operation is not available with an expired license.";
        public const string COLLABORATOR_NOT_ONBOARDED = "Cannot login until onboarding has finished!";
        public const string WRONG_PASSWORD = "Invalid username or password! Too many failed attempts may lock your account.";
        public const string MISSING_USERNAME_OR_PASSWORD = "The username or password is not provided.";
        public const string SSO_USER_LOCKED_MESSAGE = "This user has been locked out. Please contact the administrator to unlock it.";
        public const string INVALID_CLIENT_CREDENTIALS = "Invalid Client credentials.";
        public const string UPGRADE_REQUIRED_MESSAGE = "A oblazo Synergy Server upgrade is required to access this feature";
        /// <summary>
        /// Bad credentials have two texts: this one, and WRONG_PASSWORD, which also warns about
        /// account lockout.
        /// </summary>
        public const string USERNAME_PASSWORD_MISMATCH = "The username and password combination you supplied was not correct or not valid for this server!";
    }
}
