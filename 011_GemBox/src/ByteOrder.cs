/// <summary>
/// Two byte orders, where BigEndian is 0 and therefore the default value.
/// </summary>
internal enum ByteOrder : int
{
    BigEndian = 0,

    LittleEndian = 1,
}
