/*
 * Reads one or several settings, and checks a license by its Guid.
 */
using System;
using System.Collections.Generic;

namespace Contracts.ServiceContracts
{
    public interface IAdminService
    {
        string GetSetting(string name);
        Dictionary<string, string> GetSettings(Dictionary<string, bool> settings);
        bool CheckLicense(Guid license_id);
    }
}
