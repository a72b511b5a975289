using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

internal static class TransparencyFlagsExtensions {
    public static bool HasTransparency(this TransparencyFlags flags) {
        // True when either of the two low flag bits is set.
        return (flags & (TransparencyFlags)3) != 0;
    }

    public static bool HasNonDefaultBlendMode(this TransparencyFlags flags) {
        return (flags & TransparencyFlags.HasNonDefaultBlendMode) != 0;
    }
}
