/*
 * Wraps one file's metadata together with the base status. The success form carries the metadata
 * and a client event id, while the error forms leave FileInfo unset.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class FileInfoResponse : OperationResponse
    {
        [DataMember]
        Data.FileInfo _info;

        public FileInfoResponse() : base() { }

        /// <summary>
        /// Success with the caller's event id; the level stays Ok from the base constructor.
        /// </summary>
        public FileInfoResponse(Data.FileInfo info, long event_id)
            : base(event_id)
        {
            _info = info;
        }

        public FileInfoResponse(long event_id, OperationResponseLevel level, string message, string err_code)
            : base(event_id, level, message, err_code)
        {
        }

        /// <summary>
        /// Shortcut for an Error-level failure with event id 0.
        /// </summary>
        public FileInfoResponse(string message, string err_code)
            : base(OperationResponseLevel.Error, message, err_code)
        {
        }

        public FileInfoResponse(OperationResponseLevel level, string message, string err_code)
            : base(level, message, err_code)
        {
        }


        public Data.FileInfo FileInfo { get { return _info; } }

        /// <summary>
        /// The obsolete forms leave the error code null, so Message shows no code prefix. The
        /// single-string form fixes the level at Error and the event id at 0.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public FileInfoResponse(long event_id, OperationResponseLevel level, string message)
            : base(event_id, level, message)
        {
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public FileInfoResponse(string message)
            : base(OperationResponseLevel.Error, message)
        {
        }


    }
}
