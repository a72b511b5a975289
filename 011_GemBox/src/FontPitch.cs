/// <summary>
/// Three pitch kinds: DEFAULT_PITCH is 0, FIXED_PITCH is 1 and VARIABLE_PITCH is 2.
/// </summary>
internal enum FontPitch : int
{
    DEFAULT_PITCH = 0,

    FIXED_PITCH = 1,

    VARIABLE_PITCH = 2,
}
