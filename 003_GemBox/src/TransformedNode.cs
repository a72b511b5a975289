/*
 * Base for path nodes that carry a shape space and a 3x2 transform, and that rebuild themselves
 * through CreateNode when a bounds provider calls for it.
 */
using System.Diagnostics;
using System.Numerics;

internal abstract class TransformedNode : PathNode
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ShapeType space;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public readonly Matrix3x2 Transform;

	protected TransformedNode(ShapeType type, in Matrix3x2 matrix)
	{
		this.space = type;
		this.Transform = matrix;
	}

	public ShapeType GetSpace()
	{
		return space;
	}

	private protected abstract TransformedNode CreateNode(in ClipRegion p, in Matrix3x2 v);

	internal sealed override bool TryBuildNode<TBoundsProvider>(ref TBoundsProvider provider, ShapeType type, ref PathNode result)
	{
		// Rebuilds only when this node's space is not FreeForm and either FreeForm is requested or
		// the transform is not identity. The provider is then marked inexact. Otherwise result is
		// left untouched and false is returned.
		if (GetSpace() != ShapeType.FreeForm && (type == ShapeType.FreeForm || !Transform.IsIdentity))
		{
			provider.SetExact(false);
			var p = provider.GetClip();
			var v = provider.GetCropBox();
			result = CreateNode(in p, in v);
			return true;
		}

		return false;
	}

	internal override void AddHashTo(ref HashBuilder hash)
	{
		hash.Add((int)GetSpace());
		hash.Add(Transform.GetHashCode());
	}
}
