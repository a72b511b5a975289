    /// <summary>
    /// Flag tests and toggles on OptionFlags: HasAllFlags needs every bit of flags set, and SetFlag
    /// either sets or clears those bits.
    /// </summary>
    internal static class FlagExtensions2
    {
      public static bool HasAllFlags(this OptionFlags value, OptionFlags flags) {
        return (value & flags) == flags;
      }

      public static OptionFlags SetFlag(this OptionFlags value, OptionFlags flags, bool enabled) {
        if (!enabled)
          return value & ~flags;
        return value | flags;
      }
    }
