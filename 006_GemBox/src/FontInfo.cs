using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

internal sealed class FontInfo {
    private string _fontName;
    private string _familyName;
    private string _fullName;
    private string _weight;
    private string _characterSet;
    private string _encodingScheme;
    private double _italicAngle;
    private double _underlinePosition;
    private FontMetricsData _metrics;
    private double[] _bounds = Array.Empty<double>();

    public FontInfo() {
        Metrics = new FontMetricsData();
    }

    public string GetFontName() {
        return _fontName;
    }

    public void SetFontName(string value) {
        _fontName = value;
    }

    public string GetFamilyName() {
        return _familyName;
    }

    public void SetFamilyName(string value) {
        _familyName = value;
    }

    public string GetFullName() {
        return _fullName;
    }

    public void SetFullName(string value) {
        _fullName = value;
    }

    public string GetWeight() {
        return _weight;
    }

    public void SetWeight(string value) {
        _weight = value;
    }

    public string GetCharacterSet() {
        return _characterSet;
    }

    public void SetCharacterSet(string value) {
        _characterSet = value;
    }

    public string GetEncodingScheme() {
        return _encodingScheme;
    }

    public void SetEncodingScheme(string value) {
        _encodingScheme = value;
    }

    public double GetItalicAngle() {
        return _italicAngle;
    }

    public void SetItalicAngle(double value) {
        _italicAngle = value;
    }

    public double GetUnderlinePosition() {
        return _underlinePosition;
    }

    public void SetUnderlinePosition(double value) {
        _underlinePosition = value;
    }

    public double[] Bounds {
        get { return _bounds; }
        set { _bounds = value; }
    }

    public FontMetricsData Metrics {
        get { return _metrics; }
        set { _metrics = value; }
    }
}
