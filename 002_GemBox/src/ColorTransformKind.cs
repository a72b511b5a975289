/*
 * Lists the colour transform operations, each linked through XEnum to the short name used in XML,
 * such as tint, satMod or invGamma. The 28 members take implicit values 0 through 27 in
 * declaration order, so reordering them changes the numbers.
 */
using GemBox.Xml;

internal enum ColorTransformKind : int
{
    [XEnum("tint")]
    Tint,
    [XEnum("shade")]
    Shade,
    [XEnum("comp")]
    Comp,
    [XEnum("inv")]
    Inv,
    [XEnum("gray")]
    Gray,
    /// <summary>
    /// Alpha, hue, sat, lum, red, green and blue each come as a trio of a bare name, an Off name
    /// and a Mod name.
    /// </summary>
    [XEnum("alpha")]
    Alpha,
    [XEnum("alphaOff")]
    AlphaOff,
    [XEnum("alphaMod")]
    AlphaMod,
    [XEnum("hue")]
    Hue,
    [XEnum("hueOff")]
    HueOff,
    [XEnum("hueMod")]
    HueMod,
    [XEnum("sat")]
    Sat,
    [XEnum("satOff")]
    SatOff,
    [XEnum("satMod")]
    SatMod,
    [XEnum("lum")]
    Lum,
    [XEnum("lumOff")]
    LumOff,
    [XEnum("lumMod")]
    LumMod,
    [XEnum("red")]
    Red,
    [XEnum("redOff")]
    RedOff,
    [XEnum("redMod")]
    RedMod,
    [XEnum("green")]
    Green,
    [XEnum("greenOff")]
    GreenOff,
    [XEnum("greenMod")]
    GreenMod,
    [XEnum("blue")]
    Blue,
    [XEnum("blueOff")]
    BlueOff,
    [XEnum("blueMod")]
    BlueMod,
    [XEnum("gamma")]
    Gamma,
    [XEnum("invGamma")]
    InvGamma,
}
