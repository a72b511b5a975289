using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using GemBox.Document;

internal static class EnumFlagHelper {
    public static TEnum ToEnumOrDefault<TEnum>(int value, TEnum defaultValue) where TEnum : Enum {
        foreach (TEnum item in Enum.GetValues(typeof(TEnum))) {
            TEnum candidate = item;
            // Reading the enum as int assumes an int-sized underlying type; matching returns the
            // first member whose value equals the number.
            if (value == Unsafe.As<TEnum, int>(ref candidate)) {
                return item;
            }
        }
        return defaultValue;
    }
    public static bool HasAllFlags<TEnum>(TEnum value, TEnum flags) where TEnum : Enum {
        // The enum is read as uint; an empty flag set always gives true.
        uint mask = Unsafe.As<TEnum, uint>(ref flags);
        return (Unsafe.As<TEnum, uint>(ref value) & mask) == mask;
    }
}
