/// <summary>
/// Metafile writer built on IValue.Default, using fresh default settings unless some are given.
/// </summary>
internal sealed class DefaultContextHost : MetafileWriterBase {
	public DefaultContextHost() : this(new ContextSettings()) { }
	public DefaultContextHost(ContextSettings settings) : base(IValue.Default, settings) { }
}
