/*
 * At construction, copies changes from an optional config into a dictionary. On each Process call,
 * those changes are applied to the color space through the graphics context. Drawing with the
 * transform's six components follows only when the transform is not empty.
 */
using System.Collections.Generic;

internal sealed class MappedProcessor : ResourceHolder3
{
	private readonly IGraphicsContext context;
	private readonly bool enabled;
	/// <summary>
	/// The keys are compared with AttributeSetComparer, so entries with equal attribute sets share
	/// one slot.
	/// </summary>
	private readonly IDictionary<Annotation2, Annotation2> changes = new Dictionary<Annotation2, Annotation2>(AttributeSetComparer.Instance);

	internal MappedProcessor(IGraphicsContext parent, bool enabled, Config config, PdfDocument document) : base(document, null)
	{
		this.context = parent;
		this.enabled = enabled;

		// A null config leaves the dictionary empty.
		if (config != null)
		{
			using (ResourceListBase<Annotation2>.Enumerator2 e = config.GetTypedEnumerator())
			{
				while (e.MoveNext())
					GraphicsStateExtensions.InternChange(changes, e.Current);
			}
		}
	}

	public void Process(ref ColorSpace3 colorSpace, in AffineTransform2 transform)
	{
		GraphicsStateExtensions.ApplyChanges(this, ColorUsage.All, ref colorSpace, this.context, this.enabled, this.changes);

		var c = transform;
		// An empty transform skips the draw call, but ApplyChanges has already run.
		if (!c.IsEmpty())
			this.context.DrawCubicBezier(transform.M11, transform.M12, transform.M21, transform.M22, transform.OffsetX, transform.OffsetY);
	}
}
