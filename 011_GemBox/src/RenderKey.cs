/*
 * Bundles what selects one rendered effect: definition, colour space, resources, transforms,
 * quality and scale. CreateEffect and ResolveTransform read from these stored parts. The
 * constructor fills gaps with the default colour space and the definition's own transform when
 * none is given. It takes the fallback's resources only when the definition has none of its own.
 * Equals compares definition, colour space and resources by reference, but transforms, quality and
 * scale by value.
 */
using System;
using System.Diagnostics;

internal sealed class RenderKey : IEquatable<RenderKey>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EffectDefinition definition;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PdfResourceDictionary resources;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BoundingBox3 overrideTransform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ColorSpace3 colorSpace;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BoundingBox3 transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int quality;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double scale;

internal RenderKey(EffectDefinition definition, ColorSpace3 colorSpace = null, FallbackBrush fallback = null, BoundingBox3 transform = null, BoundingBox3 overrideTransform = null, int quality = 0, double scale = 1)
	{
		this.definition = definition;
		this.colorSpace = colorSpace ?? ColorSpace3.Default;
		// When the definition carries its own resources, this field stays null and CreateEffect
		// passes null. The definition must not be null, because it is dereferenced here.
		if (this.definition.GetResources() == null)
		{
			resources = fallback?.GetResources();
		}
		this.transform = transform ?? this.definition.GetTransform();
		this.overrideTransform = overrideTransform;
		this.quality = quality;
		this.scale = scale;
	}

	public ColorSpace3 ColorSpace()
	{
		return colorSpace;
	}

	public BoundingBox3 Transform()
	{
		return transform;
	}

	public int Quality()
	{
		return quality;
	}

	public double Scale()
	{
		return scale;
	}

[DebuggerBrowsable(DebuggerBrowsableState.Never)]
public AnnotationCollection3 Descriptor
	{
		get
		{
			return definition.GetDescriptor();
		}
	}

	public ChildGroup CreateEffect()
	{
		return definition.CreateEffect(ColorSpace(), resources);
	}

	/// <summary>
	/// An explicit override transform takes precedence. Otherwise the definition resolves a
	/// transform for the given device kind.
	/// </summary>
	public BoundingBox3 ResolveTransform(DeviceKind kind)
	{
		return overrideTransform ?? definition.ResolveTransform(kind);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as RenderKey);
	}

	public bool Equals(RenderKey other)
	{
		return other != null && ReferenceEquals(definition, other.definition) && ReferenceEquals(ColorSpace(), other.ColorSpace()) && ReferenceEquals(resources, other.resources) && Transform().Equals(other.Transform()) && object.Equals(overrideTransform, other.overrideTransform) && Quality() == other.Quality() && Scale() == other.Scale();
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(definition.GetHashCode(), ColorSpace().GetHashCode(), HashExtensions.GetReferenceHashOrZero(resources), Transform().GetHashCode(), overrideTransform?.GetHashCode() ?? 0, Quality().GetHashCode(), Scale().GetHashCode());
	}
}
