/*
 * Equatable font source: key returned by reference, a settable face and embedded flag, and a
 * symbolic query.
 */
using System;

internal interface FontSource2
    : IEquatable<FontSource2>
{
    ref FontKey GetKey();

    FontFace GetFace();

    void SetFace(
        FontFace face
    );

    bool IsEmbedded();

    void SetEmbedded(
        bool value
    );

    bool IsSymbolic();
}
