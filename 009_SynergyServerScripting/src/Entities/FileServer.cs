namespace SynergyServerScripting.Entities
{
	///<summary>
	/// Containts the business logic in the system related to the file server. File servers are dumb in that they are simply repositories for PTC Windchill files, so very little happens to make them work, however they are important as they allow many sites to serve their own files locally.
	///</summary>
	[global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public static class FileServer
	{
        ///<summary>
	    /// Gives information about the file server, such as storage available, and number of files stored.
	    ///</summary>
	    ///<param name="file_server_id">File server ID to check.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
        ///<returns>Storage information about the specific file server.</returns>
		public static global::Contracts.Data.FileServerStatistics GetFileServerStatistics(System.Int32 file_server_id, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					file_server_id, db				};
				// The file server is looked up by an integer ID, unlike the other entities here,
				// which use EntityID.
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.FileServer", "GetFileServerStatistics", new System.Type[] { typeof(System.Int32), typeof(global::Contracts.Databases.IDatabase) }, __params) as global::Contracts.Data.FileServerStatistics;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method FileServer::GetFileServerStatistics, Error :-"  + ex.Message);
			}
		}

        ///<summary>
        /// Gets a list of file servers that are part of the current installation.
        ///</summary>
	    ///<param name="active_only">Only get active file servers, i.e. ones that are connected to Synergy as their file store.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
        ///<returns>A list of file servers.</returns>
		public static System.Collections.Generic.List<global::Contracts.Data.FileServerInfo> GetFileServers(System.Boolean active_only, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					active_only, db				};
				// Passing true for active_only limits the list to file servers that are active.
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.FileServer", "GetFileServers", new System.Type[] { typeof(System.Boolean), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.FileServerInfo>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method FileServer::GetFileServers, Error :-"  + ex.Message);
			}
		}
    }
}
