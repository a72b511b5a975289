/*
 * Contract for email digests: check for folders, add a digest or send mail for a user, process the
 * digest folder, and clean it up.
 */
namespace Contracts.ServiceContracts
{
    public interface IEmailDigestService
    {
        bool IsAnyFolder();
        void AddDigestOrSendEmailForUser(object mail_data, string digest);
        void ProcessEmailDigestFolder();
        void CleanUpDigestFolder();
    }
}
