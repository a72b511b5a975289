using System;

/// <summary>
/// Specifies a color table transform.
/// </summary>
/// <typeparam name="T">The type of components.</typeparam>
internal interface ISpanCopier<T> where T : unmanaged {

	/// <summary>
	/// T is unmanaged, so destination can be backed by stack memory or native buffers.
	/// </summary>
	void Copy(int index, Span<T> destination);
}
