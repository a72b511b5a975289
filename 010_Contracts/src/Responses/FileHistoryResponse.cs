/*
 * Carries a file's change history over a data contract, along with attribute descriptions for
 * files and for changes. FileHistoryResponse holds either the history or, through the base
 * constructors, an error level and message. PagedFileHistoryResponse adds paging fields and can be
 * built from an existing FileHistoryResponse.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract, Obfuscation(Exclude = true)]
    public class FileHistoryResponse : OperationResponse
    {
        /// <summary>
        /// The private field itself is serialized, and History has no setter, so the history
        /// arrives only through the constructor or through deserialization.
        /// </summary>
        [DataMember]
        private IEnumerable<FileHistory> _history;

        public FileHistoryResponse(IEnumerable<FileHistory> history, IEnumerable<AttributeInfo> file_attribute_infos, IEnumerable<AttributeInfo> change_attribute_infos)
        {
            _history = history;
            FileAttributeInfos = file_attribute_infos;
            ChangeAttributeInfos = change_attribute_infos;
        }

        /// <summary>
        /// Error form: History and both attribute lists stay null.
        /// </summary>
        public FileHistoryResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }

        public FileHistoryResponse() { }

        public IEnumerable<FileHistory> History
        {
            get { return _history; }
        }

        [DataMember]
        public IEnumerable<AttributeInfo> FileAttributeInfos { get; set; }

        [DataMember]
        public IEnumerable<AttributeInfo> ChangeAttributeInfos { get; set; }
        /// <summary>
        /// Same error form as above, but without an error code argument.
        /// </summary>
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public FileHistoryResponse(OperationResponseLevel level, string message) : base(level, message) { }
    }

    [DataContract, Obfuscation(Exclude = true)]
    public class PagedFileHistoryResponse : FileHistoryResponse
    {
        public PagedFileHistoryResponse(IEnumerable<FileHistory> history, IEnumerable<AttributeInfo> file_attribute_infos, IEnumerable<AttributeInfo> change_attribute_infos)
            : base(history, file_attribute_infos, change_attribute_infos) { }

        public PagedFileHistoryResponse(OperationResponseLevel level, string message, string err_code) : base(level, message, err_code) { }

        public PagedFileHistoryResponse() { }

        /// <summary>
        /// Converts a plain history response into the paged type. A null input gives null. A
        /// response whose Ok is false keeps its level and message but gets the fixed code shown
        /// here in place of its own. Otherwise the history and both attribute lists are carried
        /// over. Page, PageSize and TotalRows stay at zero in every case, so the caller must fill
        /// them in.
        /// </summary>
        public static PagedFileHistoryResponse CreateFromFileHistory(FileHistoryResponse response)
        {
            if (response == null)
            {
                return null;
            }
            if (!response.Ok)
            {
                return new PagedFileHistoryResponse(response.Level, response.Message, "F4406757");
            }
            return new PagedFileHistoryResponse(response.History, response.FileAttributeInfos, response.ChangeAttributeInfos);
        }

        [DataMember]
        public int Page { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public long TotalRows { get; set; }
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public PagedFileHistoryResponse(OperationResponseLevel level, string message) : base(level, message) { }
    }
}
