/// <summary>
/// Represents a content source identified by its location.
/// </summary>
internal sealed class ContentLocation : ContentSource {
  /// <summary>
  /// The location is stored unchanged and returned as-is by both GetLocation and Location; null is
  /// not rejected.
  /// </summary>
  private readonly string location;

  /// <summary>
  /// Initializes a new instance with the specified location.
  /// </summary>
  /// <param name="location">The location of the content.</param>
  public ContentLocation(string location) => this.location = location;

  /// <summary>
  /// Returns the location.
  /// </summary>
  /// <returns>The location of the content.</returns>
  public string GetLocation() => location;

  /// <summary>
  /// Gets the location of the content.
  /// </summary>
  public override string Location => GetLocation();
}
