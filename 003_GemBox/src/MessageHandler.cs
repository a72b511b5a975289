/// <summary>
/// Callback that receives one message string and returns nothing.
/// </summary>
internal delegate void MessageHandler(string message);
