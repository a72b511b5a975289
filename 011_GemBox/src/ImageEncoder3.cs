/// <summary>
/// Callback that turns a StreamEntry into encoded bytes.
/// </summary>
internal delegate byte[] ImageEncoder3(StreamEntry entry);
