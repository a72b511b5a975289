/// <summary>
/// ICC profile classes, each a four-character signature read as a big-endian uint.
/// </summary>
internal enum ProfileClass : uint
{
    InputDevice = 1935896178u,
    DisplayDevice = 1835955314u,
    OutputDevice = 1886549106u,
    DeviceLink = 1818848875u,
    ColorSpace = 1936744803u,
    Abstract = 1633842036u,
    NamedColor = 1852662636u,
}
