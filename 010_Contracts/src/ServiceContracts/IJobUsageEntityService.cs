/*
 * Contract for job usage records. It inserts new rows and updates existing ones keyed by long ID
 * with minutes or license module values. It also queries usage for pairs of EntityIDs within a
 * start and end time.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IJobUsageEntityService
    {
        void RecordJobUsages(IList<JobUsageData> data_to_insert, Dictionary<long, int> ids_and_minutes_to_update, Dictionary<long, LicenseModule> ids_and_licenses_to_update);
        IEnumerable<JobUsageData> GetJobUsage(HashSet<Tuple<EntityID, EntityID>> user_and_job_ids, DateTime start_date_time, DateTime end_date_time);
    }
}
