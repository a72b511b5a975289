/*
 * Logger contract with an opt-in check and a workflow log method.
 */
namespace Contracts.Data
{
    public interface IWorkflowLogger
    {
        bool WantsWorkflowLogging();
        void LogWorkflow(string wflow, LogLevel level);
    }
}
