/*
 * Keeps the result of one font resolution and serves it through explicit FontFamily2 members.
 * Resolve stores the properties, looks the key up with Cache.acxb, records a failed lookup as the
 * fallback state, and derives the font source from the face and the properties.
 */
using System;
using System.Diagnostics;

internal class ResolutionState : FontFamily2, IEquatable<FontFamily2> {
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private FaceProperties faceProperties;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private FontSource fontSource;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private protected bool IsFallback;

public ResolutionState() {
}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
internal readonly cxl Cache = new cxl();

internal FontSource Resolve(FontKey key, FaceProperties properties, out bool isFallback) {
faceProperties = properties;
FontFace face;
// The out parameter and the field get the same value, which is true exactly when acxb returns
// false. Afterwards only the field can change, through the explicit setter.
isFallback = IsFallback = !Cache.acxb(key, out face);
fontSource = face.pcl().fjj(properties);
return fontSource;
}

bool IEquatable<FontFamily2>.Equals(FontFamily2 other) => TypefaceExtensions.SameFontKey(this, other); 
FontSource2 FontFamily2.__n39d7934fcbee3220639495b6() => Cache; 
FaceProperties FontFamily2.__n0618377ecea7c97cc278e372() => faceProperties; 
FontSource2 FontFamily2.__nb52430c9fb7d3b7bab944fd8() => null; 
FontSource FontFamily2.__n4c286b607db06100e92b5552() => fontSource; 
void FontFamily2.__n3589a6930adc216736e47bd9(FontSource value) => fontSource = value; 
bool FontFamily2.__n994e5a39efd56fdad0e531e7() => IsFallback; 
void FontFamily2.__n203cc88022f8784a9a367b97(bool value) => IsFallback = value; 
bool FontFamily2.__n43f117c696a9e6aab9b6e4cf() => false;
}
