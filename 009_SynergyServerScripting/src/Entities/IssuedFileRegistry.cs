namespace SynergyServerScripting.Entities
{
	///<summary>
	/// This entity is about managing the records of issued files, i.e. receipts or files that have been approved and are part of this system. Issued files space is where the real data is. This is when things are recorded, IE Reviewed, approved, marked up and issued.
	///</summary>
	[global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public static class IssuedFileRegistry
	{
        ///<summary>
	    /// Gets issued file report data for specific jobs / contacts
	    ///</summary>
	    ///<param name="job_ids">The Job ids that you're interested in (empty list = all).</param>
        ///<param name="contact_ids">The Contact ids you're interersted in (empty list = all).</param>
        ///<param name="start_date_time_utc">Start date (inclusive).</param>
        ///<param name="end_date_time_utc">End date (inclusive).</param>
        ///<param name="db">Database accessor to speak to the DB</param>
        ///<returns>A list of issued file report data.</returns>
		public static System.Collections.Generic.List<global::Contracts.Data.Reporting.IssueFileReportData> GetIssuedFileReportData(System.Collections.Generic.List<global::Contracts.Data.EntityID> job_ids, System.Collections.Generic.List<global::Contracts.Data.EntityID> contact_ids, System.DateTime start_date_time_utc, System.DateTime end_date_time_utc, global::Contracts.Databases.IDatabase db)
		{
			try
			{
				System.Object[] __params = 
				{     
					job_ids, contact_ids, start_date_time_utc, end_date_time_utc, db				};
				// An empty job or contact list means no filtering on that field, and both date
				// bounds are inclusive.
				return global::SynergyServerScripting.Executor.Run("SynergyServer.Entities.IssuedFileRegistry", "GetIssuedFileReportData", new System.Type[] { typeof(System.Collections.Generic.List<global::Contracts.Data.EntityID>), typeof(System.Collections.Generic.List<global::Contracts.Data.EntityID>), typeof(System.DateTime), typeof(System.DateTime), typeof(global::Contracts.Databases.IDatabase) }, __params) as System.Collections.Generic.List<global::Contracts.Data.Reporting.IssueFileReportData>;;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to run scripted method IssuedFileRegistry::GetIssuedFileReportData, Error :-"  + ex.Message);
			}
		}
    }
}
