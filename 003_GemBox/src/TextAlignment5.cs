/// <summary>
/// Several members share numbers, such as TA_LEFT, TA_TOP and TA_NOUPDATECP all 0, so a value
/// cannot map back to one name; TA_BASELINE's 24 contains TA_BOTTOM's bit 8.
/// </summary>
internal enum TextAlignment5 : global::System.Int32 {
  TA_NOUPDATECP = 0,

  TA_LEFT = 0,

  TA_TOP = 0,

  TA_UPDATECP = 1,

  TA_RIGHT = 2,

  TA_CENTER = 6,

  TA_BOTTOM = 8,

  TA_BASELINE = 24,

  TA_RTLREADING = 256,

  VTA_TOP = 0,

  VTA_RIGHT = 0,

  VTA_BOTTOM = 2,

  VTA_CENTER = 6,

  VTA_LEFT = 8,

  VTA_BASELINE = 24
}
