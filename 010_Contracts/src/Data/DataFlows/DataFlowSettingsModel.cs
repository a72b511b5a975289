/*
 * Read-only settings handed to a data flow: last start time, external path, custom fields, error
 * behaviour and blank attribute output type.
 */
using System;
using System.Collections.Generic;

namespace Contracts.Data.DataFlows
{
    public class DataFlowSettingsModel
    {
        /// <summary>
        /// Every value is set once here and exposed through get-only properties. The custom fields
        /// list is stored as passed, so later changes to that list still show through.
        /// </summary>
        public DataFlowSettingsModel(DateTime? last_run_start_time, string external_path, List<DataFlowCustomField> custom_fields, DataFlowErrorBehaviour errorBehaviour,BlankAttributeOutputType outputType)
        {
            LastRunStartTime = last_run_start_time;
            ExternalPath = external_path;
            CustomFields = custom_fields;
            ErrorBehaviour = errorBehaviour;
            BlankAttributeOutputType = outputType;
        }

        public DateTime? LastRunStartTime { get; }

        public string ExternalPath { get; }

        public List<DataFlowCustomField> CustomFields { get; }
        
        public DataFlowErrorBehaviour ErrorBehaviour { get; }
        public BlankAttributeOutputType BlankAttributeOutputType { get; }
    }
}
