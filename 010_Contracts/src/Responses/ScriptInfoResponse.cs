/*
 * Returns a list of ServerScriptLibrary entries, or an error level and message. The list reference
 * is stored as given, and the private field itself is what gets serialized.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class ScriptInfoResponse : OperationResponse
    {
        [DataMember]
        private List<ServerScriptLibrary> _scripts;

        public ScriptInfoResponse(List<ServerScriptLibrary> scripts)
        {
            _scripts = scripts;
        }

        /// <summary>
        /// Error form with the level fixed to Error. Scripts stays null here and in the default
        /// form.
        /// </summary>
        public ScriptInfoResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) { }

        public ScriptInfoResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }

        public ScriptInfoResponse() { }

        public List<ServerScriptLibrary> Scripts
        {
            get { return _scripts; }
        }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ScriptInfoResponse(string err) : base(OperationResponseLevel.Error, err) { }
    }
}
