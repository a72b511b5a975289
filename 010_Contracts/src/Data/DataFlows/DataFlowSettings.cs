/*
 * Bundles what a run works with: the configuration, its task, the trigger type and who triggered
 * it, an earliest last-updated time and the error behaviour.
 */
using System;

namespace Contracts.Data.DataFlows
{
    public class DataFlowSettings
    {
        public DataFlowConfigurationItem DataFlowConfiguration { get; set; }

        public DataFlowTask DataFlowTask { get; set; }

        public DataFlowTriggerType DataFlowTriggerType { get; set; }

        public EntityID TriggeredBy { get; set; }

        public DateTime EarliestLastUpdatedTime { get; set; }

        public DataFlowErrorBehaviour ErrorBehaviour { get; set; }
    }
}
