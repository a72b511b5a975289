/*
 * Contract that tracks job usage per client Guid and job using an active session service. It
 * clears usage per user and job, per client session, or all at once.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;

namespace Contracts.ServiceContracts
{
    public interface IJobUsageTrackingService
    {
        void TrackJobUsage(IActiveSessionService active_session_service, Guid client_id, EntityID job_id);
        void ClearUserJobUsage(EntityID user_id, EntityID job_id);
        void ClearAllJobUsages();
        IEnumerable<JobUsageSession> GetJobUsages();
        void ClearJobSession(Guid client_id);
    }
}
