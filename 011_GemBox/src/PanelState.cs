/// <summary>
/// Byte-sized panel state, each member tagged with an EnumName matching its own name.
/// </summary>
internal enum PanelState : byte
{
    [EnumName("None")]
    None = 0,
    [EnumName("Open")]
    Open = 1,
    [EnumName("Close")]
    Close = 2,
}
