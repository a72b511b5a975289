/*
 * Extends IDataFlow with custom fields, dynamic values for one named field given the current field
 * values, and a nullable license and feature version.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;
using Contracts.Data.DataFlows;

namespace Contracts.ServiceContracts.DataFlows
{
    public interface IDataFlowDescriber : IDataFlow
    {
        List<DataFlowCustomField> CustomFields { get; set; }
        List<DataFlowDynamicValue> GetDynamicValuesForCustomFields(string field_name, Dictionary<string, string> cur_values, ILogger logger);
        Guid? License { get; }
        int? FeatureVersion { get; }
    }
}
