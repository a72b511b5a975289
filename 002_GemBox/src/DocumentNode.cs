/// <summary>
/// Serves as an interface for an image.
/// </summary>
internal interface DocumentNode : IObjectProvider {

	/// <summary>
	/// Both halves come back through out parameters, assigned before the method returns.
	/// </summary>
	void Split(int index, out DocumentNode first, out DocumentNode second);

	DocumentNode Scale(int factor);

	DocumentNode Translate(int x, int y);

	DocumentNode Rotate(int angle);
}
