/// <summary>
/// A rendering session with BeginScope and EndScope calls that open and close a scope.
/// </summary>
internal interface IRenderSession {
	void BeginScope();
	void EndScope();
}
