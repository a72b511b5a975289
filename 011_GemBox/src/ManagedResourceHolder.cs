/*
 * Abstract holder that passes all constructor arguments to its base and, when managed resources
 * are released, disposes the inherited brush data only if it is set.
 */
#region Using Directives
#endregion

internal abstract class ManagedResourceHolder<T> : ResourceHolder<T>
	where T : unmanaged, IPixel<T>
{
	protected ManagedResourceHolder(ImageBuffer<T> buffer, ResourceOptions options, FontMetrics3 metrics, ResourceScope scope) : base(buffer, options, metrics, scope)
	{
	}

	protected override void ReleaseManagedResources(bool disposing) => this.imageMetafileBrushData?.Dispose();
}
