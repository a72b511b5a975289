/// <summary>
/// Seven buffer access modes: single or multiple byte arrays, arrays or pointers, plus default.
/// </summary>
internal enum BufferAccessMode
{
    Default = 0,
    SingleByteArray = 1,
    SingleArray = 2,
    SinglePointer = 3,
    MultiByteArray = 4,
    MultiArray = 5,
    MultiPointer = 6,
}
