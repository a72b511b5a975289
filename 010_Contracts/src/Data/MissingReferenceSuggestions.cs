/*
 * Data-contract carrier for a list of suggested FileInfo entries, starting empty, plus a separate
 * most_likely entry that starts null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Data
{
    [DataContract()]
    public class MissingReferenceSuggestions
    {
        [DataMember()]
        public List<FileInfo> suggestions = new List<FileInfo>();

        [DataMember()]
        public FileInfo most_likely;
    }
}
