/*
 * Base class for an extension library with a name and Guid fixed at construction. Install, Start
 * and Stop are optional steps that do nothing by default; Install returns a new ExtensionResponse.
 * GetAllEvents and Query are abstract and must be supplied by a subclass. GetExtensionData is a
 * static helper that reads one stored value for an extension from the ExtensionData table.
 */
using Contracts.Databases;
using Contracts.Data;
using Contracts.Responses;
using System;
using System.Collections.Generic;
using System.Reflection;
using Contracts.ServiceContracts;

namespace SynergyServerScripting
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class ServerExtensionLibrary
    {        
        private string _extension_name = "";
        private Guid _extension_guid = Guid.Empty;

        protected ServerExtensionLibrary(string name, Guid guid)
        {
            _extension_name = name;
            _extension_guid = guid;
        }

        public string ExtensionName
        {
            get { return _extension_name; }
        }

        public Guid ExtensionGuid
        { 
            get { return _extension_guid; }
        }

        public virtual ExtensionResponse Install(IDatabase db)
        {
            return new ExtensionResponse();
        }

        public virtual void Start(IDatabase db)
        {
            
        }
        
        public virtual void Stop()
        {
            
        }

        /// <summary>
        /// The result is keyed by Guid, so each event Guid maps to exactly one Type.
        /// </summary>
        public abstract Dictionary<Guid, Type> GetAllEvents();

        public abstract ExtensionResponse Query(EntityID user_id, string custom_data, IDatabase database);

        public static string GetExtensionData(Guid extension_id, string field_name, IDatabase database)
        {
            // FieldName is compared with LIKE, so % or _ in field_name act as wildcards.
            // ExecuteScalar takes the first column of the first matching row.
            string sql = "SELECT FieldData FROM ExtensionData WHERE FieldName like ? AND ExtensionGUID = ?";

            IDBCommand command = database.CreateCommand(sql);
            command.AddParameter("?", field_name);
            command.AddParameter("?", extension_id);
            
            object result = command.ExecuteScalar();

            // No matching row gives null and a database NULL gives DBNull.Value. Both return null
            // here, so a caller cannot tell them apart.
            if (result == null || result == DBNull.Value)
            {
                return null;
            }
            else
            {
                return result.ToString();
            }
        }
    }
}
