/*
 * Returns placeholder results for a file as an OperationResponse: the placeholders found, the
 * attribute names left unresolved, the replacement strings and the file id. All are public fields
 * that callers assign. No constructor sets them, so the collections start out null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    public class FilePlaceHoldersResponse : OperationResponse
    {
        [DataMemberAttribute] public List<FilePlaceHolder> found_place_holders;
        [DataMemberAttribute] public HashSet<string> unresolved_attribs;
        [DataMemberAttribute] public Dictionary<string, string> replacements;
        [DataMemberAttribute] public EntityID file_id;

        public FilePlaceHoldersResponse(long event_id) : base(event_id)
        {
        }

        public FilePlaceHoldersResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message, err_code)
        {
        }

        public FilePlaceHoldersResponse()
        {
        }
    }
}
