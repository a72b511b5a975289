/*
 * Data-contract payload bundling one FileChangeData with a string-keyed map of ReferenceChangeData
 * entries; both start null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts;
using Contracts.Data;

namespace Contracts.Data
{
    [DataContract()]
    public class UpdateReferencesData
    {
        [DataMember()]
        public Dictionary<string, ReferenceChangeData> references_to_update;

        [DataMember()]
        public FileChangeData change_data;
    }
}
