/// <summary>
/// Callback delegate that receives a BlobBase and returns nothing.
/// </summary>
internal delegate void ContextCallback(BlobBase blob);
