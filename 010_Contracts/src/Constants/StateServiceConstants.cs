/*
 * Holds the shared string key "Dataflows" as a compile-time constant.
 */
namespace Contracts.Constants
{
    public static class StateServiceConstants
    {
        public const string DATA_FLOWS = "Dataflows";
    }
}
