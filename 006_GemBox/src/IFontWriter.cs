using System;
using System.Diagnostics;

internal interface IFontWriter {
    string GetBase64DataString(string key, CachedData data);
}
