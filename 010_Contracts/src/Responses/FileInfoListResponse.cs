/*
 * Returns a list of FileInfo records plus a count, or an error level and message from the base
 * response. Files starts as an empty list rather than null, so callers can add to it directly.
 * TotalToSend is a separate settable number that starts at -1.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class FileInfoListResponse : OperationResponse
    {
        [DataMember]
        private List<FileInfo> _info = new List<FileInfo>();

        /// <summary>
        /// Stays -1 until set through TotalToSend. Nothing in this class derives it from Files, so
        /// it can differ from Files.Count.
        /// </summary>
        [DataMember]
        private int _num_total = -1;

        public FileInfoListResponse() { }

        public FileInfoListResponse(long event_id) : base(event_id) { }

        /// <summary>
        /// Shorthand for an error response with event id 0 and the level fixed to Error.
        /// </summary>
        public FileInfoListResponse(string error, string err_code) : base(0, OperationResponseLevel.Error, error, err_code) { }

        public FileInfoListResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }

        public FileInfoListResponse(long event_id, OperationResponseLevel level, string message, string err_code) : base(event_id, level, message, err_code) { }

        public List<FileInfo> Files
        {
            get { return _info; }
        }

        public int TotalToSend
        {
            get
            {
                return _num_total;
            }
            set
            {
                _num_total = value;
            }
        }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public FileInfoListResponse(string error) : base(0, OperationResponseLevel.Error, error) { }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public FileInfoListResponse(long event_id, OperationResponseLevel level, string message) : base(event_id, level, message) { }
    }
}
