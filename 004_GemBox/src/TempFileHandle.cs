using System.IO;

/// <summary>
/// Represents a temporary file resource that is automatically deleted when disposed.
/// </summary>
internal sealed class TempFileHandle : ContentSource {
  private readonly string filePath;

  /// <summary>
  /// Initializes a new instance with the specified file path.
  /// </summary>
  /// <param name="filePath">The path to the temporary file.</param>
  public TempFileHandle(string filePath) => this.filePath = filePath;

  /// <summary>
  /// Returns the temporary file path.
  /// </summary>
  /// <returns>The path to the temporary file.</returns>
  public string GetFilePath() => filePath;

  /// <summary>
  /// Gets the location of the temporary file.
  /// </summary>
  public override string Location => GetFilePath();

  /// <summary>
  /// Deletes the temporary file if it exists.
  /// </summary>
  public override void Dispose() {
    // Any exception from the check or the delete is swallowed, so Dispose never throws and an
    // undeletable file stays on disk.
    try {
      // Repeated Dispose calls find no file and do nothing.
      if (File.Exists(GetFilePath())) {
        File.Delete(GetFilePath());
      }
    } catch {
    }
  }
}
