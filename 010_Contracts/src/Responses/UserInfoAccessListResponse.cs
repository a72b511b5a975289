/*
 * Returns a list of per-user access entries or an error status. The event id is 0 in every
 * constructor, and Users is null unless the list constructor ran.
 */
using System;
using System.Collections.Generic;
using Contracts.Data;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class UserInfoAccessListResponse : OperationResponse
    {
        [DataMember]
        List<UserAccessInfo> _access_list;


        public UserInfoAccessListResponse(List<UserAccessInfo> data)
            : base()
        {
            // Stores the caller's list by reference.
            _access_list = data;
        }

        /// <summary>
        /// The error argument becomes the base message at level Error.
        /// </summary>
        public UserInfoAccessListResponse(string error, string err_code)
            : base(OperationResponseLevel.Error, error, err_code)
        {
        }

        /// <summary>
        /// Passing Ok or Information here still makes Ok true in the base, despite the parameter
        /// name.
        /// </summary>
        public UserInfoAccessListResponse(OperationResponseLevel level, string error, string err_code)
            : base(level, error, err_code)
        {
        }

        public UserInfoAccessListResponse()
            : base()
        {

        }


        public List<UserAccessInfo> Users
        {
            get { return _access_list; }
        }

        /// <summary>
        /// The obsolete forms leave the error code null, so no bracketed code is added to Message.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public UserInfoAccessListResponse(string error)
            : base(OperationResponseLevel.Error, error)
        {
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public UserInfoAccessListResponse(OperationResponseLevel level, string error)
            : base(level, error)
        {
        }

    }
}
