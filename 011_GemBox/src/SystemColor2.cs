/// <summary>
/// Lists 33 system UI color names in alphabetical order with implicit values 0 to 32. Inserting a
/// member shifts every later value, which breaks any integers already stored or cast.
/// </summary>
internal enum SystemColor2
{
    ActiveBorder,
    ActiveCaption,
    ActiveCaptionText,
    AppWorkspace,
    ButtonFace,
    ButtonHighlight,
    ButtonShadow,
    Control,
    ControlDark,
    ControlDarkDark,
    ControlLight,
    ControlLightLight,
    ControlText,
    Desktop,
    GradientActiveCaption,
    GradientInactiveCaption,
    GrayText,
    Highlight,
    HighlightText,
    HotTrack,
    InactiveBorder,
    InactiveCaption,
    InactiveCaptionText,
    Info,
    InfoText,
    Menu,
    MenuBar,
    MenuHighlight,
    MenuText,
    ScrollBar,
    Window,
    WindowFrame,
    WindowText
}
