/*
 * Text alignment bit flags whose values overlap.
 */
using System;

[Flags]
internal enum TextAlignFlags
{
    TA_LEFT         = 0x00,
    TA_UPDATECP     = 0x01,
    TA_RIGHT        = 0x02,
    /// <summary>
    /// 0x06 contains 0x02, so HasFlag(TA_RIGHT) is also true for TA_CENTER; likewise 0x18 contains
    /// TA_BOTTOM's 0x08.
    /// </summary>
    TA_CENTER       = 0x06,

    TA_BOTTOM       = 0x08,
    TA_BASELINE     = 0x18,

    TA_RTLREADING   = 0x100,
}
