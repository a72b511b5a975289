/*
 * Tab alignments, each mapped by XEnum to a short XML token, such as "ctr" for Center.
 */
using GemBox.Xml;
using System;
using System.Runtime.CompilerServices;

internal enum TabAlignment
{
    [XEnum("l")]
    Left = 0,
    [XEnum("ctr")]
    Center = 1,
    [XEnum("r")]
    Right = 2,
    [XEnum("dec")]
    Decimal = 3
}
