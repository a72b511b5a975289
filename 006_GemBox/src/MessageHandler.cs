/// <summary>
/// Receives a message.
/// </summary>
internal delegate void MessageHandler(string message);
