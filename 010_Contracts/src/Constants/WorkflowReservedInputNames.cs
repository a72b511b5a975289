/*
 * Holds four reserved workflow transition input names; nameof makes each value its own identifier,
 * e.g. "WF_TRANSITION_TO_ID".
 */
namespace Contracts.Constants
{
    public static class WorkflowReservedInputNames
    {
        public const string WF_TRANSITION_FROM_NAME = nameof(WF_TRANSITION_FROM_NAME);
        public const string WF_TRANSITION_TO_NAME = nameof(WF_TRANSITION_TO_NAME);
        public const string WF_TRANSITION_FROM_ID = nameof(WF_TRANSITION_FROM_ID);
        public const string WF_TRANSITION_TO_ID = nameof(WF_TRANSITION_TO_ID);
    }
}
