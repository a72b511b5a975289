/// <summary>
/// None is zero; Default, ReadToMemory and CacheDecoded are distinct single bits 1, 2 and 4.
/// </summary>
internal enum StreamOptions : global::System.Int32 {
  None = 0,

  Default = 1,

  ReadToMemory = 2,

  CacheDecoded = 4
}
