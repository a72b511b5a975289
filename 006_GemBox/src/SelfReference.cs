/// <summary>
/// RegisterSelf passes this, cast to T, to ct&lt;T&gt;.lmp; the explicit fcq method forwards to the
/// class's own one.
/// </summary>
internal abstract class SelfReference<T> : ful, fcq where T : SelfReference<T>
{
	private protected void RegisterSelf()
	{
		ct<T>.lmp((T)(object)this);
	}

	void fcq.__nd42ece9bc7b7a8e73bd45c01()
	{
		__nd42ece9bc7b7a8e73bd45c01();
	}
}
