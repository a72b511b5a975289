/*
 * Describes a file preview as an OperationResponse: which file, which version and what preview
 * type. The constructors taking id, file and version set these, with the type defaulting to
 * FilePreviewType.None. The error constructors leave the file id and version at their defaults.
 */
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    public class FilePreviewResponse : OperationResponse
    {
        [DataMemberAttribute] private EntityID _file_id;
        [DataMemberAttribute] private FilePreviewType _type;
        [DataMemberAttribute] private int _version;

        /// <summary>
        /// Has no DataMember attribute, so data-contract serialization does not carry it. It is set
        /// and read only on the side that holds the object.
        /// </summary>
        public string local_preview_file = "";

        public FilePreviewResponse(long id, string err, string err_code) : base(id, OperationResponseLevel.Error, err,
            err_code)
        {
        }

        public FilePreviewResponse(OperationResponseLevel level, string message, string err_code) : base(level, message,
            err_code)
        {
        }

        public FilePreviewResponse()
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public FilePreviewResponse(long id, string err) : base(id, OperationResponseLevel.Error, err)
        {
        }

        /// <summary>
        /// Same as the four-argument constructor with FilePreviewType.None.
        /// </summary>
        public FilePreviewResponse(long id, EntityID file_id, int version) : base(id)
        {
            _file_id = file_id;
            _version = version;
            _type = FilePreviewType.None;
        }

        public FilePreviewResponse(long id, EntityID file_id, int version, FilePreviewType type) : base(id)
        {
            _file_id = file_id;
            _version = version;
            _type = type;
        }

        public EntityID FileID => _file_id;

        public int Version => _version;

        public FilePreviewType Type => _type;
    }
}
