/*
 * Mutable record holding an object's id, title, timing, size, style, offset and references, each
 * behind a Get/Set pair. The accessors store and return values exactly as given, with no
 * validation, events or derived state. Any consistency between fields is left to callers.
 */
using System;
using System.Numerics;

internal sealed class ObjectRecord
{
	private uint id;

	private string title;

	private IntTriple source;

	private OwnerReference owner;

	private TimePoint start;

	private TimePoint end;

	private DateTime created;

	private string label;

	private ProfileCreator layer;

	private FontEmbeddingFlags parent;

	private uint width;

	private uint height;

	private SurfaceFlags style;

	private RenderingIntent material;

	private Vector3 offset;

	private string note;

	private TargetReference target;

	/// <summary>
	/// Strings start null, the uint fields start at zero, created starts at default(DateTime) and
	/// offset at Vector3.Zero; every other field starts at its type's default.
	/// </summary>
	public ObjectRecord()
	{
	}

	public uint GetId()
	{
		return id;
	}

	public void SetId(uint value)
	{
		id = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public IntTriple GetSource()
	{
		return source;
	}

	public void SetSource(IntTriple value)
	{
		source = value;
	}

	public OwnerReference GetOwner()
	{
		return owner;
	}

	public void SetOwner(OwnerReference value)
	{
		owner = value;
	}

	public TimePoint GetStart()
	{
		return start;
	}

	public void SetStart(TimePoint value)
	{
		start = value;
	}

	public TimePoint GetEnd()
	{
		return end;
	}

	/// <summary>
	/// End is stored without being compared against start.
	/// </summary>
	public void SetEnd(TimePoint value)
	{
		end = value;
	}

	public DateTime GetCreated()
	{
		return created;
	}

	public void SetCreated(DateTime value)
	{
		created = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public ProfileCreator GetLayer()
	{
		return layer;
	}

	public void SetLayer(ProfileCreator value)
	{
		layer = value;
	}

	public FontEmbeddingFlags GetParent()
	{
		return parent;
	}

	public void SetParent(FontEmbeddingFlags value)
	{
		parent = value;
	}

	public uint GetWidth()
	{
		return width;
	}

	/// <summary>
	/// Width and height are uint, so they cannot be negative, but zero is accepted.
	/// </summary>
	public void SetWidth(uint value)
	{
		width = value;
	}

	public uint GetHeight()
	{
		return height;
	}

	public void SetHeight(uint value)
	{
		height = value;
	}

	public SurfaceFlags GetStyle()
	{
		return style;
	}

	public void SetStyle(SurfaceFlags value)
	{
		style = value;
	}

	public RenderingIntent GetMaterial()
	{
		return material;
	}

	public void SetMaterial(RenderingIntent value)
	{
		material = value;
	}

	public Vector3 GetOffset()
	{
		return offset;
	}

	public void SetOffset(Vector3 value)
	{
		offset = value;
	}

	public string GetNote()
	{
		return note;
	}

	public void SetNote(string value)
	{
		note = value;
	}

	public TargetReference GetTarget()
	{
		return target;
	}

	public void SetTarget(TargetReference value)
	{
		target = value;
	}
}
