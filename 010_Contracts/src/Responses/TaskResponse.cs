/*
 * Returns a list of task items or an error status. The client_id parameter is stored as the base
 * event id, and Items is null in every form except the list constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Reflection;
using Contracts.Data;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class TaskResponse : OperationResponse
    {
        [DataMember]
        List<TaskItem>  _items;
        
        /// <summary>
        /// Keeps the caller's list by reference rather than copying it.
        /// </summary>
        public TaskResponse(List<TaskItem> items, long client_id) : base(client_id)
        {
            _items = items;
        }

        public TaskResponse(long client_id, string error, string err_code)
            : base(client_id, OperationResponseLevel.Error, error, err_code)
        {
        }

        /// <summary>
        /// Error with event id 0; err_cde is passed on as the error code.
        /// </summary>
        public TaskResponse(string error, string err_cde) : base(0, OperationResponseLevel.Error, error, err_cde)
        {
        }

        public TaskResponse() : base()
        {
        }

        public List<TaskItem> Items { get { return _items; } }

        /// <summary>
        /// The obsolete forms leave the error code null.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public TaskResponse(long client_id, string error)
            :base (client_id, OperationResponseLevel.Error, error)
        {
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public TaskResponse(string error)
            : base(0, OperationResponseLevel.Error, error)
        {
        }

    }
}
