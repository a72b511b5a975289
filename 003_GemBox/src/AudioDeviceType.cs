/// <summary>
/// Kinds of audio device; Unknown, Microphone and Sound carry ValueLabel attributes, while Ear has
/// none.
/// </summary>
internal enum AudioDeviceType
{
    [ValueLabel(null, false)]
    Unknown,
    Ear,
    [ValueLabel("Mic", false)]
    Microphone,
    [ValueLabel("Speaker", false)]
    Sound
}
