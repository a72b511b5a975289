using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class SettingsSnapshot
{
    private string fontName;
    private string fontFamily;
    private string fontStyle;
    private string language;
    private string encoding;
    private bool embedded;

    public SettingsSnapshot() { }

    public string GetFontName() => fontName;
    public void SetFontName(string value) => fontName = value;

    public string GetFontFamily() => fontFamily;
    public void SetFontFamily(string value) => fontFamily = value;

    public string GetFontStyle() => fontStyle;
    public void SetFontStyle(string value) => fontStyle = value;

    public string GetLanguage() => language;
    public void SetLanguage(string value) => language = value;

    public string GetEncoding() => encoding;
    public void SetEncoding(string value) => encoding = value;

    public bool IsEmbedded() => embedded;
    public void SetEmbedded(bool value) => embedded = value;

    /// <summary>
    /// Copies every field. The strings are shared, which is harmless because strings are immutable.
    /// </summary>
    public SettingsSnapshot Clone()
    {
        var copy = new SettingsSnapshot();
        copy.SetFontName(GetFontName());
        copy.SetFontFamily(GetFontFamily());
        copy.SetFontStyle(GetFontStyle());
        copy.SetLanguage(GetLanguage());
        copy.SetEncoding(GetEncoding());
        copy.SetEmbedded(IsEmbedded());
        return copy;
    }
}
