/*
 * Returns a list of ForumPost as an OperationResponse. The list constructors store the list as
 * given, with or without a client event id. The error and parameterless constructors leave it
 * null. Posts exposes it only as IEnumerable, so readers cannot add to it through this type.
 */
using System.Runtime.Serialization;
using Contracts.Data;
using System.Collections.Generic;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ForumPostResponse : OperationResponse
    {
        [DataMemberAttribute] private List<ForumPost> _forum_posts;

        public ForumPostResponse(List<ForumPost> posts)
        {
            _forum_posts = posts;
        }

        public ForumPostResponse()
        {
        }

        public ForumPostResponse(List<ForumPost> posts, long client_event_id) : base(client_event_id)
        {
            _forum_posts = posts;
        }

        public ForumPostResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code)
        {
        }

        public ForumPostResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message, err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ForumPostResponse(string error) : base(OperationResponseLevel.Error, error)
        {
        }

        /// <summary>
        /// Null when no list was given, and a foreach over it would then throw
        /// NullReferenceException.
        /// </summary>
        public IEnumerable<ForumPost> Posts => _forum_posts;
    }
}
