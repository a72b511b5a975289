namespace SynergyServerScripting.Entities
{
	///<summary>
	/// Contains the business logic in the system related to CAD layouts of files.
	///</summary>
	[global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public static class CADLayout
	{
        ///<summary>
	    /// Deletes all CAD layouts on a specific file say as part of a delete file operation.
	    ///</summary>
	    ///<param name="file_id">The ID of the file to purge layouts, i.e. all layouts with this ID or all layouts referencing this ID in their parent will be removed.</param>
	    ///<param name="db">Database accessor to speak to the DB</param>
		public static void PurgeFileLayouts(global::Contracts.Data.EntityID file_id, global::Contracts.Databases.IDatabase db)
		{
			// Every method here forwards to the server's business logic by class name, method name
			// and an exact parameter type list, so the type array must match the server signature
			// in both order and types.
			try
			{
				System.Object[] __params = 
				{     
					file_id, db				};
				// The parameter types are given explicitly so the lookup still resolves when an
				// argument is null.
				global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "PurgeFileLayouts", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params);
			}
			catch (System.Exception ex)
			{
				// Only the inner message is kept in the rethrown exception; the original stack
				// trace and exception type are lost.
				throw new System.Exception("Unable to run scripted method CADLayout::PurgeFileLayouts, Error :-"  + ex.Message);
			}
		}

        ///<summary>
	    /// Creates a new CAD layout
	    ///</summary>
	    ///<param name="file_change_id">ID of the file change to anchor the layout to.</param>
        ///<param name="name">Name of the new layout</param>
        ///<param name="order">Display order of the layout when considered with other layouts of the same file.</param>
        ///<param name="inherit_empty">Inherit layers removed if possible, i.e. layers which are empty. </param>
        ///<param name="owner_id">The creator of the layout.</param>
	    ///<param name="db">Database accessor to speak to the DB</param>
	    ///<returns>Entity ID of the new CAD layout.</returns>
		public static global::Contracts.Data.EntityID CreateLayout(global::Contracts.Data.EntityID file_change_id, System.String name, System.Int32 order, System.Boolean inherit_empty, global::Contracts.Data.EntityID owner_id, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					file_change_id, name, order, inherit_empty, owner_id, db				};
				// The 'as' cast returns null rather than throwing when the result is of another
				// type.
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "CreateLayout", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(System.String), typeof(System.Int32), typeof(System.Boolean), typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params) as global::Contracts.Data.EntityID;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method CADLayout::CreateLayout, Error :-"  + ex.Message);
			}
		}

        ///<summary>
        /// Deletes a specific layout
        ///</summary>
        ///<param name="layout_id">ID of the layout to delete.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
		public static void DeleteLayout(global::Contracts.Data.EntityID layout_id, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					layout_id, db				};
				global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "DeleteLayout", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method CADLayout::DeleteLayout, Error :-"  + ex.Message);
			}
		}

        ///<summary>
        /// Copies all layouts from one file change ID to another.
        ///</summary>
        ///<param name="from_change_id">ID of the file change to copy layouts from.</param>
        ///<param name="to_change_id">ID of the file change to copy layouts to.</param>
        ///<param name="user_id">If creating new CAD layouts, the new CAD layouts will be owned by this user.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
		public static void CopyFileChangeLayouts(global::Contracts.Data.EntityID from_change_id, global::Contracts.Data.EntityID to_change_id, global::Contracts.Data.EntityID user_id, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					from_change_id, to_change_id, user_id, db				};
				global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "CopyFileChangeLayouts", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method CADLayout::CopyFileChangeLayouts, Error :-"  + ex.Message);
			}
		}

        ///<summary>
	    /// Sets extended attributes on a CAD Layout
	    ///</summary>
	    ///<param name="layout_id">ID of the CAD Layouts to modify.</param>
        ///<param name="attribs">Attribute set to replace the current set on the CAD Layout.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
		public static void SetLayoutAttributes(global::Contracts.Data.EntityID layout_id, System.Collections.Generic.List<global::Contracts.Data.AttributeInfo> attribs, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					layout_id, attribs, db				};
				global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "SetLayoutAttributes", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(System.Collections.Generic.List<global::Contracts.Data.AttributeInfo>), typeof(global::Contracts.Databases.IDatabase) }, __params);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method CADLayout::SetLayoutAttributes, Error :-"  + ex.Message);
			}
		}

        ///<summary>
	    /// Gets all CAD layouts related to a specific CAD file, and a version of that file.
	    ///</summary>
	    ///<param name="file_id">ID of the file to use to find related CAD layouts.</param>
        ///<param name="version">The version of the file to find CAD layouts for, if -1 it means the current version.</param>
        ///<param name="include_attribs">Should the CAD layouts also contain any extended attributes created on them.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
        ///<returns>A list of CAD layouts belonging to the file.</returns>
		public static System.Collections.Generic.List<global::Contracts.Data.CADLayoutInfo> GetCADLayouts(global::Contracts.Data.EntityID file_id, System.Int32 version, System.Boolean include_attribs, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					file_id, version, include_attribs, db				};
				// A version of -1 asks for the current version of the file.
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "GetCADLayouts", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(System.Int32), typeof(System.Boolean), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.CADLayoutInfo>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method CADLayout::GetCADLayouts, Error :-"  + ex.Message);
			}
		}
 
        ///<summary>
	    /// Gets all CAD layouts for a specific file change entity it.
	    ///</summary>
	    ///<param name="file_change_id">ID of the file to use to find related CAD layouts.</param>
        ///<param name="include_attribs">Should the CAD layouts also contain any extended attributes created on them.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
        ///<returns>A list of CAD layouts belonging to the file.</returns>
		public static System.Collections.Generic.List<global::Contracts.Data.CADLayoutInfo> GetCADLayouts(global::Contracts.Data.EntityID file_change_id, System.Boolean include_attribs, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					file_change_id, include_attribs, db				};
				// This overload takes a file change ID instead of a file ID and version, and the
				// server tells the two apart by the type list.
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "GetCADLayouts", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(System.Boolean), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.CADLayoutInfo>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method CADLayout::GetCADLayouts, Error :-"  + ex.Message);
			}
		}

        ///<summary>
        /// Resets the data sent about CAD layouts, and all associated attributes for a specified file change. All existing layouts will be removed.
        ///</summary>
        ///<param name="change_id">File change to store created layouts against.</param>
        ///<param name="cad_layouts">Definition of new layouts to create.</param>
        ///<param name="user_id">If creating new CAD layouts, the new CAD layouts will be owned by this user.</param>
        ///<param name="db">Database accessor to speak to the DB</param>
		public static void SetFileChangeLayouts(global::Contracts.Data.EntityID change_id, System.Collections.Generic.List<global::Contracts.Data.CADLayoutInfo> cad_layouts, global::Contracts.Data.EntityID user_id, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					change_id, cad_layouts, user_id, db				};
				// The server removes any existing layouts on the change before creating the ones
				// given.
				global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.CADLayout", "SetFileChangeLayouts", new System.Type[] { typeof(global::Contracts.Data.EntityID), typeof(System.Collections.Generic.List<global::Contracts.Data.CADLayoutInfo>), typeof(global::Contracts.Data.EntityID), typeof(global::Contracts.Databases.IDatabase) }, __params);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method CADLayout::SetFileChangeLayouts, Error :-"  + ex.Message);
			}
		}
    }
}
