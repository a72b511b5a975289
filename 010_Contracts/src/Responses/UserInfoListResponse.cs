/*
 * Returns a list of users, with or without a client event id, or a status-only response in which
 * Users is null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Reflection;
using System;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class UserInfoListResponse : OperationResponse
    {
        [DataMember]
        List<UserInfo> _users;

        public UserInfoListResponse(List<UserInfo> info) : base()
        {
            // The list is kept by reference, not copied.
            _users = info;
        }

        public UserInfoListResponse(List<UserInfo> info, long event_id) : base(event_id)
        {
            _users = info;
        }

        public UserInfoListResponse() : base()
        {
        }

        /// <summary>
        /// Event id 0; the level and error code come from the caller.
        /// </summary>
        public UserInfoListResponse(OperationResponseLevel level, string message, string err_code)
         : base (level, message, err_code) 
        {
        }


        public List<UserInfo> Users { get { return _users; } }

        /// <summary>
        /// Leaves the error code null, so Message carries no bracketed code.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public UserInfoListResponse(OperationResponseLevel level, string message)
         : base (level, message) 
        {
        }
    }
}
