/// <summary>
/// Seven operand shapes that a CFF DICT operator can take.
/// </summary>
internal enum CffDictOperandType
{
    SID = 0,
    Boolean = 1,
    Number = 2,
    Array = 3,
    Delta = 4,
    NumberNumber = 5,
    SID_SID_Number = 6,
}
