/*
 * Returns a preview image for an issue as an OperationResponse, pairing the issue's EntityID with
 * the image as a base64 string. Only the three-argument constructor with an id sets them; error
 * responses carry neither.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class IssuePreviewResponse : OperationResponse
    {
        [DataMemberAttribute] private EntityID _issue_id;
        /// <summary>
        /// Carried as text rather than bytes, so a reader must base64-decode it to get the image
        /// data.
        /// </summary>
        [DataMemberAttribute] private string _preview_image_base64;

        public IssuePreviewResponse(long id, string err, string err_code) : base(id, OperationResponseLevel.Error, err,
            err_code)
        {
        }

        public IssuePreviewResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        public IssuePreviewResponse(long id, EntityID issue_id, string preview_image_base64) : base(id)
        {
            _issue_id = issue_id;
            _preview_image_base64 = preview_image_base64;
        }

        public IssuePreviewResponse()
        {
        }

        public EntityID IssueID => _issue_id;

        public string PreviewImageBase64 => _preview_image_base64;

        /// <summary>
        /// Marked obsolete in favour of the overload that takes an error code.
        /// </summary>
        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public IssuePreviewResponse(long id, string err) : base(id, OperationResponseLevel.Error, err)
        {
        }
    }
}
