/// <summary>
/// Represents the method that handles date.
/// </summary>
/// <param name="value">The new value in the format <c>YYYYMMDDhhmmssoHH'mm</c>.</param>
internal delegate void LogHandler(string value);
