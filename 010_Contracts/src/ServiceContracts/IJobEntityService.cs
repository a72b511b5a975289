/*
 * Contract that returns a job's info as a ProjectInfo and propagates customisation from a source
 * job ID.
 */
using Contracts.Data;

namespace Contracts.ServiceContracts
{
	public interface IJobEntityService
    {
        ProjectInfo GetJobInfo(EntityID job_id);

        void PropagateJobTDCustomisationToAttached(EntityID source_job_id);
	}
}
