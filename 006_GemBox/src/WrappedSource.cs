internal abstract partial class WrappedSource<T0> : bvs where T0 : akx {
	protected WrappedSource(T0 source, apy settings) : base((akx) source, settings) {
		// The source is stored only after base(...) returns, so until then GetSource() yields the
		// default value of T0.
		SetSource(source);
	}

	public T0 GetSource() {
		return aojp;
	}

	private void SetSource(T0 source) {
		aojp = source;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override akx CreateBaseSource() {
		return (akx) GetSource();
	}
}
