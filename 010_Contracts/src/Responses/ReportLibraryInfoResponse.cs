/*
 * Returns a list of ServerReportLibrary entries, or an error level and message. The list reference
 * is kept as passed. The error and default forms leave Reports null, so it can be null whenever no
 * list was given.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class ReportLibraryInfoResponse : OperationResponse
    {
        [DataMember]
        private List<ServerReportLibrary> _reports;

        public ReportLibraryInfoResponse(List<ServerReportLibrary> reports)
        {
            _reports = reports;
        }

        /// <summary>
        /// Short error form with the level fixed to Error.
        /// </summary>
        public ReportLibraryInfoResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code) { }

        public ReportLibraryInfoResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }

        public ReportLibraryInfoResponse() { }

        public List<ServerReportLibrary> Reports
        {
            get { return _reports; }
        }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ReportLibraryInfoResponse(string err) : base(OperationResponseLevel.Error, err) { }
    }
}
