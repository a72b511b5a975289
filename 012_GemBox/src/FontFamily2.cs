/*
 * Declares equatable font objects with origin, face properties, size, paint, visibility and lock
 * state; only paint and visibility have setters.
 */
using System;

internal interface FontFamily2 : IEquatable<FontFamily2>
{
    FontSource2 GetOrigin();
    FaceProperties GetFaceProperties();
    FontSource2 GetSize();
    FontSource GetPaint();
    void SetPaint(FontSource paint);
    bool IsVisible();
    void SetVisible(bool visible);
    bool IsLocked();
}
