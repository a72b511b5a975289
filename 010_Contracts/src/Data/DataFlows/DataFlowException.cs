/*
 * Exception type for data flow failures, with the four standard exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Contracts.Data.DataFlows
{
    [Serializable]
    public class DataFlowException : Exception
    {
        public DataFlowException(string message)
            : base(message)
        {
        }

        public DataFlowException()
        {
        }

        public DataFlowException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets binary deserialization of this [Serializable] exception rebuild its message and
        /// inner exception.
        /// </summary>
        protected DataFlowException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
