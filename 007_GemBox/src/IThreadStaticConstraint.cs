/// <summary>
/// An object that ThreadLocalHolder can cache per thread; Reset clears it before it is handed out again.
/// </summary>
internal interface IThreadStaticConstraint
{
	void Reset();
}
