/*
 * Defines an EMF comment record type with value-style equality, an extent value struct, and
 * several image passes. Each pass's constructor captures its settings; passes with an ExecuteSetup
 * override do preparatory work there before chunks are processed. OutlineRenderer runs two render
 * passes before the base drawing. MaxBlendPass blurs a chunk once per kernel and keeps the
 * per-channel maximum of the results. ProjectedLayer builds a surface during setup, renders its
 * states in order of opacity and disposes the surface on release. BufferedAverager convolves with
 * equal weights, which acts as a box average.
 */
using System;
using System.Buffers;
using System.IO;
using System.Numerics;
using System.Text;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// An EMF comment record that is always constructed with the EMR_COMMENT_ENDGROUP payload kind;
/// copying and equality follow the record pattern of its base.
/// </summary>
internal sealed class LinkedPageRef : PayloadEvent, ILinkRef {
	public LinkedPageRef(EmfRecordType recordType, uint recordSize, uint dataSize) : base(recordType, recordSize, dataSize, Payload.EMR_COMMENT_ENDGROUP) {
	}
	protected LinkedPageRef(LinkedPageRef other) : base(other) {
	}
	protected override Type GetEntityType() {
		return typeof(LinkedPageRef);
	}
	/// <summary>
	/// The record is built only from the record type and sizes passed in.
	/// </summary>
	public static LinkedPageRef Create(Stream stream, EmfRecordType recordType, uint recordSize, uint dataSize) {
		return new LinkedPageRef(recordType, recordSize, dataSize);
	}
	/// <summary>
	/// Two resource strings, then the members when PrintMembers reports any, followed by a space
	/// and a closing brace.
	/// </summary>
	public override string ToString() {
		var builder = new StringBuilder(ResourceStrings.GetString(-1865243622));
		builder.Append(ResourceStrings.GetString(-1865244562));
		if (PrintMembers(builder))
			builder.Append(' ');
		builder.Append('}');
		return builder.ToString();
	}
	protected override bool PrintMembers(StringBuilder builder) {
		return base.PrintMembers(builder);
	}
	public static bool operator !=(LinkedPageRef left, LinkedPageRef right) {
		return !(left == right);
	}
	/// <summary>
	/// Equal when both references are the same (including both null), otherwise it defers to Equals
	/// on a non-null left side.
	/// </summary>
	public static bool operator ==(LinkedPageRef left, LinkedPageRef right) {
		return ReferenceEquals(left, right) || !(left is null) && left.Equals(right);
	}
	public override int GetHashCode() {
		return base.GetHashCode();
	}
	public override bool Equals(object other) {
		return Equals(other as LinkedPageRef);
	}
	/// <summary>
	/// Sealed so every comparison through the base type is routed to Equals(object), which converts
	/// anything that is not a LinkedPageRef to null before the typed overload runs.
	/// </summary>
	public sealed override bool Equals(PayloadEvent other) {
		return Equals((object)other);
	}
	public bool Equals(LinkedPageRef other) {
		return ReferenceEquals(this, other) || base.Equals(other);
	}
	public override EmfRecord CreateCopy() {
		return new LinkedPageRef(this);
	}
}

internal sealed partial class ExtentHolder {
	internal partial struct Extent {
		internal Extent(LayoutSpacer spacer, int first, int second, int third) {
			Spacer = spacer;
			First = first;
			Second = second;
			Third = third;
		}
	}
}

internal sealed partial class OutlineRenderer<ColorT> : RenderBase<ColorT> where ColorT : unmanaged, IPixel<ColorT> {
	/// <summary>
	/// The style is also kept in this class because Draw reads its thickness.
	/// </summary>
	public OutlineRenderer(ExecutionSettings settings, DrawStyle style, Image<ColorT> source, Context region) : base(settings, style, source, region) {
		this.style = style;
	}
	static OutlineRenderer() {
		FillColor = Color2.FromRgba(255, 153, 102, 128);
		LineColor = Color2.FromRgb(102, 34, 0);
	}
	/// <summary>
	/// Draws the line-colored pass and then the fill-colored stroke pass over the same region
	/// before the base drawing. The fill color has alpha 128 of 255, about half opacity.
	/// </summary>
	protected override void Draw() {
		RenderExtensions.RenderWith(new PixelBufferFactory(style.GetThickness(), LineColor), Configuration, Source, GetRegion());
		// The last argument is a quarter of the source width, for example 200 for an
		// 800-pixel-wide image.
		RenderExtensions.RenderWith(new StrokeFilter(style.GetThickness(), FillColor, (Measurement)(Source.GetWidth() / 4f)), Configuration, Source, GetRegion());
		base.Draw();
	}
}

internal sealed partial class ScaledBlendPass<ColorT> : GradientSourceBase<ColorT> where ColorT : unmanaged, IPixel<ColorT> {
	public ScaledBlendPass(ExecutionSettings settings, DrawingFactory factory, Image<ColorT> source, Context region) : base(settings, source, region) {
		this.factory = factory;
	}
	private readonly partial struct BlendJob : IJob {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public BlendJob(ExecutionSettings settings, Context region, Buffer2<ColorT> buffer, IMemoryOwner<float> weights, IMemoryOwner<ColorT> rowBuffer, ImageBuffer<ColorT> target) {
			this.settings = settings;
			this.region = region;
			this.buffer = buffer;
			this.weights = weights;
			this.rowBuffer = rowBuffer;
			this.target = target;
		}
	}
}

internal sealed partial class MaxBlendPass<ColorT> : GradientSourceBase<ColorT> where ColorT : unmanaged, IPixel<ColorT> {
	/// <summary>
	/// Reads the keep-alpha flag and the kernel array once, so later changes to the factory do not
	/// affect this pass.
	/// </summary>
	internal MaxBlendPass(ExecutionSettings settings, ProcessorFactory factory, Image<ColorT> source, Context region) : base(settings, source, region) {
		keepAlpha = factory.GetKeepAlpha();
		kernels = factory.GetOptions().GetKernels();
	}
	/// <summary>
	/// The Scope2 processor runs over the region first. When keepAlpha is set, an AlphaFilter pass
	/// with 1f follows, and base setup runs last.
	/// </summary>
	protected override void ExecuteSetup() {
		using (FrameProcessor<ColorT> processor = new Scope2<ColorT>(Configuration, Source, GetRegion())) {
			processor.Run();
		}
		if (keepAlpha) {
			RenderExtensions.RenderWith(new AlphaFilter(1f), Configuration, Source, GetRegion());
		}
		base.ExecuteSetup();
	}
	/// <summary>
	/// Work is limited to the part of the chunk inside the pass region. At least one kernel is
	/// needed, since kernels[0] is always read.
	/// </summary>
	protected override void ProcessChunk(Chunk<ColorT> chunk) {
		Context region = Context.Intersect(GetRegion(), chunk.GetBounds());
		// An untouched duplicate is kept so that every later kernel blurs the original pixels, not
		// the output of the first kernel.
		using (Chunk<ColorT> original = chunk.Duplicate()) {
			using (Blend<ColorT> blend = new Blend<ColorT>(Configuration, in kernels[0], true, Source, region)) {
				blend.Apply(chunk);
			}
			// With a single kernel, the first blur is the final result.
			if (kernels.Length == 1) {
				return;
			}
			for (int index = 1; index < kernels.Length; index++) {
				using (Chunk<ColorT> pass = original.Duplicate()) {
					using (Blend<ColorT> blend = new Blend<ColorT>(Configuration, in kernels[index], true, Source, region)) {
						blend.Apply(pass);
					}
					// Merges this kernel's result into the chunk by keeping the larger value of
					// each channel; for example, a red of 0.3 from one kernel and 0.5 from another
					// leaves 0.5.
					MaxChannelJob job = new MaxChannelJob(chunk.Pixels, pass.Pixels, region);
					ArrayMarshal.ForEachRow<MaxChannelJob>(Configuration, region, in job);
				}
			}
		}
	}
	private readonly partial struct MaxChannelJob : IJob {
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public MaxChannelJob(ImageBuffer<ColorT> target, ImageBuffer<ColorT> source, Context region) {
			this.target = target;
			this.source = source;
			start = region.GetLeft();
			end = region.GetRight();
		}
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void ProcessRow(int row) {
			ref ColorT sourceRow = ref MemoryMarshal.GetReference(source.GetRowSpan(row));
			ref ColorT targetRow = ref MemoryMarshal.GetReference(target.GetRowSpan(row));
			for (int column = start; column < end; column++) {
				ref ColorT sourcePixel = ref Unsafe.Add(ref sourceRow, column);
				ref ColorT targetPixel = ref Unsafe.Add(ref targetRow, column);
				// The maximum is taken component by component, so alpha is maximized together with
				// the color channels.
				Vector4 maximum = Vector4.Max(sourcePixel.ToVector4(), targetPixel.ToVector4());
				targetPixel.FromVector4(maximum);
			}
		}
	}
}

internal partial class ProjectedLayer<ColorT> : GradientSourceBase<ColorT> where ColorT : unmanaged, IPixel<ColorT> {
	/// <summary>
	/// The secondary value is null when the context has no secondary options.
	/// </summary>
	public ProjectedLayer(ExecutionSettings settings, ProcessorContext context, Image<ColorT> source, Context region) : base(settings, source, region) {
		secondaryValue = context.SecondaryOptions?.GetValue();
		this.context = context;
	}
	internal Surface GetSurface() {
		return surface;
	}
	internal void SetSurface(Surface value) {
		surface = value;
	}
	/// <summary>
	/// Builds the surface from the target items with their offset folded in, then writes the items
	/// under the context's name; this must finish before chunks are rendered, because RenderSorted
	/// reads the surface.
	/// </summary>
	protected override void ExecuteSetup() {
		base.ExecuteSetup();
		ItemNodeList items = RemoveOffset(context.GetTarget());
		surface = new Surface(items, context.GetSource(), Configuration.GetPolicy(), context.GetFallbackOptions(), context.GetPrimaryOptions(), 0);
		SurfaceWriter writer = new SurfaceWriter(surface);
		writer.Write(context.GetName(), (ItemNodeBase)items);
	}
	/// <summary>
	/// The surface is disposed and cleared so a second release does nothing.
	/// </summary>
	protected override void Release() {
		base.Release();
		surface?.Dispose();
		surface = null;
	}
	protected override void ProcessChunk(Chunk<ColorT> chunk) {
		RenderSorted(chunk);
	}
	/// <summary>
	/// States are rendered from lowest to highest opacity; OrderBy is stable, so equal opacities
	/// keep their list order, and an empty state list renders nothing.
	/// </summary>
	internal void RenderSorted(Chunk<ColorT> chunk) {
		if (surface.GetStates().Count > 0) {
			RenderStates(surface.GetStates().OrderBy(state => state.GetOpacity()), chunk);
		}
	}
	/// <summary>
	/// Returns false when the fill is not a FloatBufferProcessor; otherwise the result depends on
	/// whether its source matches the anchor.
	/// </summary>
	private static bool TryGetProcessor(Anchor anchor, Fill fill, out FloatBufferProcessor processor) {
		processor = fill as FloatBufferProcessor;
		if (processor == null) {
			return false;
		}
		return FillMatcher.Matches(anchor, processor.GetSource());
	}
	/// <summary>
	/// When the list has items and a non-zero offset, a copy is returned with the items moved by
	/// that offset and the offset reset: an offset of (5, 3) shifts every item by (5, 3) and leaves
	/// (0, 0). Otherwise the same list is returned without a copy.
	/// </summary>
	private static ItemNodeList RemoveOffset(ItemNodeList items) {
		if (items.GetItemList() != null && items.GetOffset() != Vector2.Zero) {
			ItemNodeList copy = new ItemNodeList(items);
			copy.SetOffset(Vector2.Zero);
			copy.SetItemList(ShapeHelper2.Translate(items.GetItemList(), (Coordinate)items.GetOffset()));
			return copy;
		}
		return items;
	}
}

internal sealed partial class BufferedAverager<ColorT> : GradientSourceBase<ColorT> where ColorT : unmanaged, IPixel<ColorT> {
	/// <summary>
	/// The kernel width is twice the radius plus one, so a radius of 2 gives five weights.
	/// </summary>
	public BufferedAverager(ExecutionSettings settings, Kernel kernel, Image<ColorT> source, Context region) : base(settings, source, region) {
		int size = kernel.GetRadius() * 2 + 1;
		weights = CreateWeights(size);
	}
	public float[] GetWeights() {
		return weights;
	}
	protected override void ProcessChunk(Chunk<ColorT> chunk) {
		using (Convolution<ColorT> convolution = new Convolution<ColorT>(Configuration, GetWeights(), false, Source, GetRegion())) {
			convolution.Apply(chunk);
		}
	}
	/// <summary>
	/// Every weight is 1/size, so they add up to 1; a size of 5 gives 0.2 each.
	/// </summary>
	private static float[] CreateWeights(int size) {
		float[] result = new float[size];
		result.AsSpan().Fill(1f / size);
		return result;
	}
}
