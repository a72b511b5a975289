/*
 * Admin lookups for server IDs, the current user, settings, cloud status, the first system admin
 * contact and the server logger.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IAdminEntityService
    {
        /// <summary>
        /// Overloaded: this one maps a Guid to an int, and the other takes no argument and returns
        /// a ServerID.
        /// </summary>
        int GetServerID(Guid id);
        ServerID GetServerID();
        EntityID ResolveServerID(EntityID id);
        EntityID GetCurrentUserID();
        Dictionary<string, string> GetSettings(Dictionary<string, bool> settings);
        string GetSetting(string setting_name);
        void SetSetting(string name, string value);
        bool IsCloudServer();
        ContactInfo GetFirstSystAdminContact(bool retrieve_attributes);
        ILogger GetServerLogger();
    }    
}
