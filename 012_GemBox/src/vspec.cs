using System;

/// <summary>
/// Immutable pairing of a target with a float weight, both set once by the constructor and read
/// back through the getters.
/// </summary>
internal readonly struct WeightedTarget
{
	private readonly float weight;
	private readonly TargetInfo target;

	public WeightedTarget(float weight, in TargetInfo target)
	{
		this.weight = weight;
		this.target = target;
	}

	public float GetWeight() => this.weight;

	public TargetInfo GetTarget() => this.target;
}

internal sealed partial class ChangeSubscription<TPixel> : ResourceHolderBase<TPixel>
	where TPixel : unmanaged, IPixel<TPixel>
{
	public ChangeSubscription(Image<TPixel> image, NodeDescriptor descriptor, PipelineContext context, ResourceOptions options) : base(image, descriptor, context, options)
	{
		this.pixelBuffer = new PixelBuffer<TPixel>(context, new BufferAllocator(), new Image<TPixel>[] { image.Clone() });
		// The thread context is looked up inside the lambda, so each dispatched change carries the
		// context current when that change arrives.
		ChangeNotifier.Subscribe<TPixel>(this.pixelBuffer, change => EventDispatcher.Dispatch(change, ThreadContext.GetCurrent()));
	}

	public override int Priority => 1;

	protected override void DisposeManaged(bool disposing)
	{
		// Null-conditional calls skip any resource that was never created.
		this.pixelBuffer?.Dispose();
		this.intermediateResource?.Dispose();
		this.outputResource?.Dispose();
	}
}
