/// <summary>
/// Output device kind, screen or printer, with Screen as the default 0.
/// </summary>
internal enum DeviceKind
{
    Screen,
    Printer
}
