/*
 * Returns a raw byte array as an OperationResponse. The string constructors instead build error
 * responses at the Error level.
 */
using Contracts.Data;
using System.Reflection;
using System.Runtime.Serialization;

namespace Contracts.Responses
{
    [DataContractAttribute]
    [Obfuscation(Exclude = true)]
    public class ByteDataResponse : OperationResponse
    {
        [DataMemberAttribute] private byte[] _data;

        /// <summary>
        /// Stores the caller's array itself rather than a copy, so later changes to that array show
        /// up in Data.
        /// </summary>
        public ByteDataResponse(byte[] data)
        {
            _data = data;
        }

        public ByteDataResponse()
        {
        }

        public ByteDataResponse(string err, string err_code) : base(OperationResponseLevel.Error, err, err_code)
        {
        }

        public ByteDataResponse(OperationResponseLevel level, string message, string err_code) : base(level, message,
            err_code)
        {
        }

        [System.Obsolete("Pass explicit error code instead (use the first chunk of a GUID)")]
        public ByteDataResponse(string err) : base(OperationResponseLevel.Error, err)
        {
        }

        /// <summary>
        /// Null for every constructor except the byte-array one.
        /// </summary>
        public byte[] Data => _data;
    }
}
