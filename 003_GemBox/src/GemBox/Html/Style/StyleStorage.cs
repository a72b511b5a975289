/*
 * Stores style values by case-sensitive property name. TrySetValue writes only when the key is
 * missing or holds null, so the first non-null value stays.
 */
using System;
using System.Collections.Generic;

namespace GemBox.Html.Style
{
  internal sealed class StyleStorage : Dictionary<string, string>
  {
    public StyleStorage()
      : base(StringComparer.Ordinal)
    {
    }

    public bool TrySetValue(string key, string value)
    {
      string existing;
      if (TryGetValue(key, out existing) && existing != null)
        return false;

      this[key] = value;
      return true;
    }
  }
}
