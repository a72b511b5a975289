/*
 * Name and external attributes of a job seen by a data flow.
 */
using System.Collections.Generic;

namespace Contracts.Data.DataFlows
{
    public class DataFlowJobModel
    {
        public string Name { get; set; }

        public List<ExternalAttribute> Attributes { get; set; }
    }
}
