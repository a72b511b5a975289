/*
 * Returns a sequence of TDElement items or an error. The list field starts empty, so Elements is
 * empty rather than null after the error and parameterless constructors.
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
    public class TDElementListResponse : OperationResponse
    {
        [DataMember]
        List<TDElement> _elements = new List<TDElement>();

        public TDElementListResponse(IEnumerable<TDElement> elems) 
            :base()
        {
            // Copies the input into a new list, so later changes to the source are not seen. A
            // null source throws ArgumentNullException.
            _elements = new List<TDElement>(elems);
        }

        /// <summary>
        /// The level is fixed at Error and the event id at 0.
        /// </summary>
        public TDElementListResponse(string message, string err_code)
         : base (OperationResponseLevel.Error, message, err_code) 
        {
        }

        public TDElementListResponse(OperationResponseLevel level, string message, string err_code)
         : base (level, message, err_code) 
        {
        }

        public TDElementListResponse() : base()
        {
            
        }

        public IEnumerable<TDElement> Elements { get { return _elements; } }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public TDElementListResponse(string message)
         : base (OperationResponseLevel.Error, message) 
        {
        }
    }
}
