/*
 * Abstract base for an extension event with a name and a Guid, both fixed at construction and
 * read-only afterwards. Subclasses implement Check and Execute, which take the same user_id,
 * custom_data string, database and client, and both return an ExtensionResponse.
 */
using Contracts.Databases;
using Contracts.Data;
using Contracts.Responses;
using System;
using Contracts.ServiceContracts;

namespace SynergyServerScripting
{
    public abstract class ServerExtensionEvent
    {
        protected ServerExtensionEvent(string name, Guid guid)
        {
            ExtensionEventName = name;
            ExtensionEventGUID = guid;
        }

        public string ExtensionEventName { get; }
        public Guid ExtensionEventGUID { get; } 
 
        public abstract ExtensionResponse Check(EntityID user_id, string custom_data, IDatabase database,
            IClient client);
        public abstract ExtensionResponse Execute(EntityID user_id, string custom_data, IDatabase database,
            IClient client);
    }
}
