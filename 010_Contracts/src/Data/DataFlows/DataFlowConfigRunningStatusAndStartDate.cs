/*
 * Carries, as two serializable public fields, whether a data flow is running and the start time of
 * its run.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DataContract]
    public class DataflowConfigRunningStatusAndStartDate {
        [DataMember]
        public bool is_dataflow_running;

        [DataMember]
        public DateTime df_run_start_time;
    }
}
