/// <summary>
/// Callback that turns a DeferredContent into its byte array.
/// </summary>
internal delegate byte[] ContentGenerator(DeferredContent content);
