internal sealed partial class ModelBinding<T> : BindingBase<T> where T : unmanaged, IPixelFormat<T>
{
	public ModelBinding(IRenderContext document, IDataSource value, IResolver<T> defaultStyle, Bindings culture) : base(document, defaultStyle, culture)
	{
		ISourceInfo sourceInfo = value.GetSourceInfo();
		// Without source info, sourceBindings and sourceName stay unset and only dataSource is
		// stored.
		if (sourceInfo != null) {
			sourceBindings = Bindings.Create(sourceInfo.GetBindingData());
			sourceName = sourceInfo.GetName();
		}
		dataSource = value;
	}

	private static bool TryGetLayer(IContext popup, IItem cell, out ILayer layer)
	{
		// A cell that is not an ILayer yields false with layer null; otherwise LayerMatcher
		// decides from the layer's info.
		layer = cell as ILayer;
		if (layer == null) {
			return false;
		}
		return LayerMatcher.Matches(popup, layer.GetLayerInfo());
	}
}
