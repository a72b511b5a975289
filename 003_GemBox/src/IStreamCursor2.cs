/// <summary>
/// Cursor contract to read and write 32-bit integers, plus Flush and Reset.
/// </summary>
internal interface IStreamCursor2 {
  global::System.Int32 ReadInt();

  void WriteInt(global::System.Int32 value);

  void Flush();

  void Reset();
}
