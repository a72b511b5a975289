namespace GemBox.Presentation;

/// <summary>
/// Unknown is zero, so a default AudioDeviceKind is Unknown; Ear carries no HashAttribute.
/// </summary>
internal enum AudioDeviceKind : int
{
    /// <summary>
    /// Unknown.
    /// </summary>
    [HashAttribute(null, false)]
    Unknown = 0,

    /// <summary>
    /// Ear.
    /// </summary>
    Ear = 1,

    /// <summary>
    /// Microphone.
    /// </summary>
    [HashAttribute("Mic", false)]
    Microphone = 2,

    /// <summary>
    /// Sound.
    /// </summary>
    [HashAttribute("Speaker", false)]
    Sound = 3
}
