/*
 * Contract with paired calls to start and stop job usage recording.
 */
namespace Contracts.ServiceContracts
{
    public interface IJobUsageRecordingService
    {
        void StartJobUsageRecording();
        void StopJobUsageRecording();
    }
}
