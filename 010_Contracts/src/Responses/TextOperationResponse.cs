/*
 * Carries a text result that is separate from the status message. Text starts as an empty string,
 * so the parameterless and error constructors give "" rather than null.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Contracts.Responses
{
    [DataContract]
    [Obfuscation(Exclude = true)]
    public class TextOperationResponse : OperationResponse
    {
        [DataMember]
        string _text = "";
        public TextOperationResponse() : base() { }
        /// <summary>
        /// Success with a client event id; a null text argument is stored as null.
        /// </summary>
        public TextOperationResponse(string text, long event_id):base(event_id) 
        {
            _text = text;
        }

        public TextOperationResponse(string text)
            : base()
        {
            _text = text;
        }

        /// <summary>
        /// The error forms set Message, not Text, so Text stays empty.
        /// </summary>
        public TextOperationResponse(long event_id, OperationResponseLevel level, string message, string err_code)
            : base(event_id, level, message, err_code)
        {
        }
        public TextOperationResponse(OperationResponseLevel level, string message, string err_code)
            : base(level, message, err_code)
        {
        }


        public string Text { get { return _text; } }
        /// <summary>
        /// The obsolete forms leave the error code null, so Message carries no bracketed code.
        /// </summary>
        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public TextOperationResponse(long event_id, OperationResponseLevel level, string message)
            : base(event_id, level, message)
        {
        }

        [Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
public TextOperationResponse(OperationResponseLevel level, string message)
            : base(level, message)
        {
        }

    }
}
