/*
 * Lists service kinds; ClientFSService, JobService, MasterService and FRSNodeService each have an
 * _InBuiltSSL member, while IntroService and UpgradeService do not.
 */
using System.Reflection;

namespace Contracts.ServiceContracts
{
    [Obfuscation(Exclude = true)]
    public enum ServiceType
    {
        ClientFSService,
        MasterService,
        FRSNodeService,
        IntroService,
        JobService,
        UpgradeService,
        ClientFSService_InBuiltSSL,
        JobService_InBuiltSSL,
        MasterService_InBuiltSSL,
        FRSNodeService_InBuiltSSL
    }
}
