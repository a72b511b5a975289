/// <summary>
/// Wraps an ICounterSet and forwards every member to the wrapped instance, so a subclass overrides
/// only the counts it changes. The two mutating calls, SetCountPair and ResetCounts, forward first
/// and then refresh cachedValue from GetEighthCount. Because that call goes through the virtual
/// method, it picks up any subclass override.
/// </summary>
internal abstract class ForwardingFilter : ICounterSet {
	/// <summary>
	/// Snapshot of GetEighthCount taken after the last SetCountPair or ResetCounts; it stays 0
	/// until one of them runs, since the constructor does not set it.
	/// </summary>
	protected internal int cachedValue;
	/// <summary>
	/// The wrapped set; nothing checks it for null, so a null stream fails on the first forwarded
	/// call.
	/// </summary>
	protected internal ICounterSet inner;
	protected internal ForwardingFilter(ICounterSet stream) => inner = stream;
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetFirstCount() => inner.GetFirstCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetSecondCount() => inner.GetSecondCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetThirdCount() => inner.GetThirdCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetFourthCount() => inner.GetFourthCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetFifthCount() => inner.GetFifthCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetSixthCount() => inner.GetSixthCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetSeventhCount() => inner.GetSeventhCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetEighthCount() => inner.GetEighthCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetNinthCount() => inner.GetNinthCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetTenthCount() => inner.GetTenthCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetEleventhCount() => inner.GetEleventhCount();
	[global::System.Runtime.CompilerServices.SpecialName]
	public virtual int GetTwelfthCount() => inner.GetTwelfthCount();
	/// <summary>
	/// Indexed queries pass their arguments through unchanged.
	/// </summary>
	public virtual int GetCountAt(int a) => inner.GetCountAt(a);
	public virtual int GetCountFrom(int a) => inner.GetCountFrom(a);
	public virtual int GetCountRange(int a, int b) => inner.GetCountRange(a, b);
	public virtual int GetCountSpan(int a, int b) => inner.GetCountSpan(a, b);
	public virtual int __nd278fe0a3ec319708f04fdfe(int a) => inner.__nd278fe0a3ec319708f04fdfe(a);
	public virtual int GetCountScale(int a) => inner.GetCountScale(a);
	public virtual int GetCountLimit(int a) => inner.GetCountLimit(a);
	public virtual void SetCountPair(int a, int b) {
		inner.SetCountPair(a, b);
		// Read after the inner update, so the snapshot reflects the new state.
		this.cachedValue = this.GetEighthCount();
	}

	public virtual void ResetCounts() {
		inner.ResetCounts();
		// Same refresh as in SetCountPair, keeping cachedValue in step after a reset.
		this.cachedValue = this.GetEighthCount();
	}
	public virtual ElementState GetCountState(ElementState a) => inner.GetCountState(a);
	public virtual int GetCountIndex(int a) => inner.GetCountIndex(a);
	public virtual int __ne46e92c275ce73806acbe320(int a) => inner.__ne46e92c275ce73806acbe320(a);
	public virtual ElementState __naae5b815e6af6d4f5b8aee9b(ElementState a) => inner.__naae5b815e6af6d4f5b8aee9b(a);
	public virtual int __naae5b815e6af6d4f5b8aee9b() => inner.__naae5b815e6af6d4f5b8aee9b();
}
