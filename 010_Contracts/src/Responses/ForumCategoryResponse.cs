/*
 * Returns a list of ForumCategory as an OperationResponse. The list constructors store the list as
 * given, with or without an event id. The error and parameterless constructors leave it null.
 * Categories exposes it only as IEnumerable, so readers cannot add to it through this type.
 */
using System.Runtime.Serialization;
using Contracts.Data;
using System.Collections.Generic;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ForumCategoryResponse : OperationResponse
    {
        [DataMemberAttribute] private List<ForumCategory> _forum_categories;

        public ForumCategoryResponse(List<ForumCategory> cats)
        {
            _forum_categories = cats;
        }

        public ForumCategoryResponse(List<ForumCategory> cats, long event_id) : base(event_id)
        {
            _forum_categories = cats;
        }

        public ForumCategoryResponse(string error, string err_code) : base(OperationResponseLevel.Error, error, err_code)
        {
        }

        public ForumCategoryResponse(OperationResponseLevel level, string message, string err_code) : base(level,
            message,
            err_code)
        {
        }

        public ForumCategoryResponse()
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ForumCategoryResponse(string error) : base(OperationResponseLevel.Error, error)
        {
        }

        /// <summary>
        /// Null when no list was given, and a foreach over it would then throw
        /// NullReferenceException.
        /// </summary>
        public IEnumerable<ForumCategory> Categories => _forum_categories;
    }
}
