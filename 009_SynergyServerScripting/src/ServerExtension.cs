using System;
using System.Reflection;
using Contracts;
using Contracts.Data;
using Contracts.Databases;
using Contracts.Responses;

namespace SynergyServerScripting
{

    /// <summary>
    /// These extensions are a way to provide server side functionality that can be called from the clients to 
    /// perform custom functions over data.
    /// 
    /// Extensions run on a thread in the service, which therefore has access to the database.
    /// 
    /// As clients can call extensions it's important to set appropriate permission levels on extension functions to 
    /// ensure that a user is unable to obtain data that they do not have permissions to access.
    /// 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class ServerExtension
    {
        /// <summary>
        /// These initial values are always replaced by the constructor, which is the only
        /// constructor, so they only show the defaults before assignment.
        /// </summary>
        private readonly string _extension_name = "";
        private readonly Guid _extension_guid = Guid.Empty;
        /// <summary>
        /// Default constructor when inheriting server classes.
        /// </summary>
        /// <param name="name">the name of the server extension.</param>
        /// <param name="guid">the Guid of the server extension.</param>
        protected ServerExtension(string name, Guid guid)
        {
            // The name and Guid are stored as given, with no checks. A null name or Guid.Empty
            // passes through to ExtensionName and ExtensionGuid unchanged.
            _extension_name = name;
            _extension_guid = guid;
        }
        /// <summary>
        /// Called when a client application calls the "Check" function of this extension.
        /// </summary>
        /// <param name="user_id">The user_id being used to call this extension, this is important for checking a users permissions.</param>
        /// <param name="custom_data">A string of custom_data sent from this client.</param>
        /// <param name="database">A database object to use when interacting with a SQL database</param>
        /// <returns>An ExtensionResponse object with the results of this operation.</returns>
        public abstract ExtensionResponse Check(EntityID user_id, string custom_data, IDatabase database);

        /// <summary>
        /// Called when a client application calls the "Execute" function of this extension.
        /// </summary>
        /// <param name="user_id">The user_id being used to call this extension, this is important for checking a users permissions.</param>
        /// <param name="custom_data">A string of custom_data sent from this client.</param>
        /// <param name="database">A database object to use when interacting with a SQL database</param>
        /// <returns>An ExtensionResponse object with the results of this operation.</returns>
        public abstract ExtensionResponse Execute(EntityID user_id, string custom_data, IDatabase database);

        /// <summary>
        /// Called when a client application calls the "Query" function of this extension.
        /// </summary>
        /// <param name="user_id">The user_id being used to call this extension, this is important for checking a users permissions.</param>
        /// <param name="custom_data">A string of custom_data sent from this client.</param>
        /// <param name="database">A database object to use when interacting with a SQL database</param>
        /// <returns>An ExtensionResponse object with the results of this operation.</returns>
        public abstract ExtensionResponse Query(EntityID user_id, string custom_data, IDatabase database);

        /// <summary>
        /// Called when the extension is being installed.
        /// </summary>
        public abstract ExtensionResponse Install(IDatabase db);

        /// <summary>
        /// Retreive a string of Extension Data, as set by SynergyAdministrator's Server Extensions panel,
        /// By parsing json and other string values from this you can add customisation to the behavior of this extension.
        /// </summary>
        /// <param name="extension_id">Guid of the extension, as reported by ExtensionGuid</param>
        /// <param name="field_name">The name of the field to be searched for</param>
        /// <param name="database">An IDatabase object as passed to extension functions Execute(), Query() or Check()</param>
        /// <returns>The field data as a string, or null if none is stored.</returns>
        public static string GetExtensionData(Guid extension_id, string field_name, IDatabase database)
        {
            // FieldName is matched with LIKE rather than equals, so any % or _ in field_name acts
            // as a pattern character, and several rows can match.
            string query_sql = @"SELECT FieldData FROM ExtensionData WHERE FieldName like ? AND ExtensionGUID = ?";

            // The command runs on the database object passed in by the caller. This method neither
            // opens nor disposes that object.
            IDBCommand command = database.CreateCommand(query_sql);
            // The placeholders are positional, so these parameters must be added in the same order
            // as the markers appear in the SQL: field name first, then extension Guid. Swapping
            // them would compare the Guid against FieldName.
            command.AddParameter("?", field_name);
            command.AddParameter("?", extension_id);

            // ExecuteScalar gives back only the first column of the first row. Where more than one
            // row matches, which FieldData is returned depends on the row order the database
            // yields.
            object return_data = command.ExecuteScalar();
            // Null covers the case where no row matches, and DBNull covers a row whose FieldData
            // is NULL. Both give null to the caller, so callers cannot tell a missing field from
            // an empty stored value.
            if (return_data == null || return_data == DBNull.Value)
            {
                return null;
            }
            // Non-string column values are turned into text here, so callers always receive a
            // string when a value exists.
            return return_data.ToString();
        }

        /// <summary>
        /// The name of the extension
        /// </summary>
        public string ExtensionName { get { return _extension_name; } }

        /// <summary>
        /// The Guid of the extension as stored in the _extension_guid variable
        /// </summary>
        public Guid ExtensionGuid { get { return _extension_guid; } }

    }
}
