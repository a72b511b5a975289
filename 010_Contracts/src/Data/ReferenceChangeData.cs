/*
 * Data-contract record pairing a file's EntityID with a path string and a ReferenceMode; ToString
 * yields only original_path, so display and logging show the path alone.
 */
using System.Runtime.Serialization;
using Contracts;
using Contracts.Data;

namespace Contracts.Data
{
    [DataContract()]
    public class ReferenceChangeData
    {
        [DataMember()]
        public EntityID file_id;

        [DataMember()]
        public string original_path;

        public override string ToString()
        {
            // Returns null when original_path was never set.
            return original_path;
        }

        [DataMember()]
        public ReferenceMode ref_mode;

        public ReferenceChangeData(EntityID file_id, string original_path, ReferenceMode ref_mode)
        {
            this.file_id = file_id;
            this.original_path = original_path;
            this.ref_mode = ref_mode;
        }

        public ReferenceChangeData()
        {
        }
    }
}
