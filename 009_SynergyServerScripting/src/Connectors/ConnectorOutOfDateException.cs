using System;
using System.Runtime.Serialization;

namespace SynergyServerScripting.Connectors
{
    /// <summary>
    /// Thrown when the connector and server revisions disagree, and also used to wrap unexpected
    /// failures during the version check.
    /// </summary>
    [Serializable]
    public class ConnectorOutOfDateException : Exception
    {
        public ConnectorOutOfDateException() { }
        public ConnectorOutOfDateException(string message) : base(message) { }
        public ConnectorOutOfDateException(string message, Exception inner) : base(message, inner) { }
        public ConnectorOutOfDateException(Exception inner) : base(
            "You appear to be using an out of date connector. Download the most recent connector from the oblazo Synergy website and try again.",
            inner) { }
        /// <summary>
        /// This constructor passes info and context to the base constructor, so the message
        /// and inner exception are restored after the exception is deserialized.
        /// </summary>
        protected ConnectorOutOfDateException(
          System.Runtime.Serialization.SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }

}
