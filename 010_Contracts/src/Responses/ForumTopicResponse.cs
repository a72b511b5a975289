/*
 * Returns a list of ForumTopic as an OperationResponse. The list constructors store the list as
 * given, with or without an event id. The error and parameterless constructors leave it null.
 * Topics exposes it only as IEnumerable, so readers cannot add to it through this type.
 */
using System.Runtime.Serialization;
using Contracts.Data;
using System.Collections.Generic;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ForumTopicResponse : OperationResponse
    {
        [DataMemberAttribute] private List<ForumTopic> _forum_topics;

        public ForumTopicResponse(List<ForumTopic> topics)
        {
            _forum_topics = topics;
        }

        public ForumTopicResponse(List<ForumTopic> topics, long event_id) : base(event_id)
        {
            _forum_topics = topics;
        }

        public ForumTopicResponse()
        {
        }

        public ForumTopicResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code)
        {
        }

        public ForumTopicResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ForumTopicResponse(string error) : base(OperationResponseLevel.Error, error)
        {
        }

        /// <summary>
        /// Null when no list was given, and a foreach over it would then throw
        /// NullReferenceException.
        /// </summary>
        public IEnumerable<ForumTopic> Topics => _forum_topics;
    }
}
