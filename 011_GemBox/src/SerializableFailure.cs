/// <summary>
/// Serializable exception derived from InvalidArgumentException whose constructors pass a message,
/// an inner exception or serialization data straight to the base class.
/// </summary>
[System.Serializable]
internal sealed class SerializableFailure : InvalidArgumentException
{
    public SerializableFailure() { }
 
    /// <summary>
    /// The runtime calls this signature when rebuilding the exception from serialized data.
    /// </summary>
    private SerializableFailure(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    
    /// <summary>
    /// Passes null as the inner exception to reuse the two-argument base constructor.
    /// </summary>
    public SerializableFailure(string message) : base(message, null) { }
 
    public SerializableFailure(string message, System.Exception innerException) : base(message, innerException) { }
}
