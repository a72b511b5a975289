/*
 * Wraps a list of NoteHeader items in an operation response, optionally tagged with an event id,
 * or carries an error instead. The list reference is stored as given, so Headers returns the
 * caller's own list, and later changes to it show in the response.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class NoteHeaderResponse : OperationResponse
    {
        [DataMember]
        private List<NoteHeader> _headers;

        public NoteHeaderResponse(long event_id, List<NoteHeader> headers) : base(event_id)
        {
            _headers = headers;
        }

        public NoteHeaderResponse(List<NoteHeader> headers)
        {
            _headers = headers;
        }

        /// <summary>
        /// The default and error forms leave Headers null, since the field has no initializer.
        /// </summary>
        public NoteHeaderResponse() { }

        /// <summary>
        /// Error form tied to an event id, with the level fixed to Error.
        /// </summary>
        public NoteHeaderResponse(long event_id, string message, string err_code) : base(event_id, OperationResponseLevel.Error, message, err_code) { }

        public NoteHeaderResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }

        public List<NoteHeader> Headers
        {
            get { return _headers; }
        }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public NoteHeaderResponse(long event_id, string message) : base(event_id, OperationResponseLevel.Error, message) { }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public NoteHeaderResponse(OperationResponseLevel level, string message) : base(level, message) { }
    }
}
