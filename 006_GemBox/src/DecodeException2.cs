using System;
using System.Buffers;
using System.IO;

[Serializable]
class DecodeException2 : Exception {
    public DecodeException2() { }
    protected DecodeException2(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    public DecodeException2(string message) : base(message) { }
    public DecodeException2(string message, Exception innerException) : base(message, innerException) { }
}
