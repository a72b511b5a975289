/// <summary>
/// Represents HTML content held as a string.
/// </summary>
internal sealed class HtmlContent : ContentSource {
  /// <summary>
  /// The HTML is held unchanged; Location does not depend on it, so every instance reports the same
  /// fixed location.
  /// </summary>
  private readonly string content;

  /// <summary>
  /// Initializes a new instance with the specified string content.
  /// </summary>
  /// <param name="content">The HTML content.</param>
  public HtmlContent(string content) => this.content = content;

  /// <summary>
  /// Returns the string content of this resource.
  /// </summary>
  /// <returns>The string content.</returns>
  public string GetContent() => content;

  /// <summary>
  /// Gets the location used for this content.
  /// </summary>
  public override string Location => ProtocolStrings.abb(-1670810719);
}
