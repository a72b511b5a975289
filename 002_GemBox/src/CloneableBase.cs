/// <summary>
/// Clone returns the interface type, so a caller that needs the concrete type must cast the result.
/// </summary>
internal interface CloneableBase {
	CloneableBase Clone();
}
