/*
 * Plain data holders. EntityData stores an entity's fields behind get and set methods with no
 * checks or side effects. ViewTransform bundles an Anchor, a CompareOptions2 and a Matrix3x2
 * transform. Only ViewTransform's public anchor and options setters guard against null; the
 * transform setter and the internal constructor assign without checks.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml;

#pragma warning disable 1591 // CS1591: Missing XML comment for publicly visible type or member

/// <summary>
/// Every setter accepts any value, including null for reference-typed fields, and nothing is
/// computed or validated. A new instance leaves every field at its type's default.
/// </summary>
internal sealed class EntityData
{
	#region Fields

	private uint identifier;
	private string title;
	private GeometryData geometry;
	private MaterialData material;
	private TextureData2 primaryTexture;
	private TextureData2 secondaryTexture;
	private DateTime createdAt;
	private string description;
	private FontVendorId owner;
	private FontEmbedding style;
	private uint priority;
	private uint version;
	private BoundsData bounds;
	private RenderingIntent pivot;
	private Vector3 position;
	private string tag;
	private Uuid appearance;

	#endregion

	#region Constructors

	public EntityData()
	{
	}

	#endregion

	#region Properties

	public uint GetIdentifier()
	{
		return this.identifier;
	}

	public void SetIdentifier(uint value)
	{
		this.identifier = value;
	}

	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public GeometryData GetGeometry()
	{
		return this.geometry;
	}

	public void SetGeometry(GeometryData value)
	{
		this.geometry = value;
	}

	public MaterialData GetMaterial()
	{
		return this.material;
	}

	public void SetMaterial(MaterialData value)
	{
		this.material = value;
	}

	public TextureData2 GetPrimaryTexture()
	{
		return this.primaryTexture;
	}

	public void SetPrimaryTexture(TextureData2 value)
	{
		this.primaryTexture = value;
	}

	public TextureData2 GetSecondaryTexture()
	{
		return this.secondaryTexture;
	}

	public void SetSecondaryTexture(TextureData2 value)
	{
		this.secondaryTexture = value;
	}

	public DateTime GetCreatedAt()
	{
		return this.createdAt;
	}

	public void SetCreatedAt(DateTime value)
	{
		this.createdAt = value;
	}

	public string GetDescription()
	{
		return this.description;
	}

	public void SetDescription(string value)
	{
		this.description = value;
	}

	public FontVendorId GetOwner()
	{
		return this.owner;
	}

	public void SetOwner(FontVendorId value)
	{
		this.owner = value;
	}

	public FontEmbedding GetStyle()
	{
		return this.style;
	}

	public void SetStyle(FontEmbedding value)
	{
		this.style = value;
	}

	public uint GetPriority()
	{
		return this.priority;
	}

	public void SetPriority(uint value)
	{
		this.priority = value;
	}

	public uint GetVersion()
	{
		return this.version;
	}

	public void SetVersion(uint value)
	{
		this.version = value;
	}

	public BoundsData GetBounds()
	{
		return this.bounds;
	}

	public void SetBounds(BoundsData value)
	{
		this.bounds = value;
	}

	public RenderingIntent GetPivot()
	{
		return this.pivot;
	}

	public void SetPivot(RenderingIntent value)
	{
		this.pivot = value;
	}

	public Vector3 GetPosition()
	{
		return this.position;
	}

	public void SetPosition(Vector3 value)
	{
		this.position = value;
	}

	public string GetTag()
	{
		return this.tag;
	}

	public void SetTag(string value)
	{
		this.tag = value;
	}

	public Uuid GetAppearance()
	{
		return this.appearance;
	}

	public void SetAppearance(Uuid value)
	{
		this.appearance = value;
	}

	#endregion
}

/// <summary>
/// The parameterless constructor yields a usable instance with fresh anchor and options objects and
/// the identity transform.
/// </summary>
internal sealed class ViewTransform
{
	#region Fields

	private Anchor document;
	private CompareOptions2 context;
	private Matrix3x2 transform;

	#endregion

	#region Constructors

	public ViewTransform()
	{
		this.document = new Anchor();
		this.context = new CompareOptions2();
		this.SetTransform(Matrix3x2.Identity);
	}

	/// <summary>
	/// Unlike SetDocument and SetContext, this constructor stores its arguments without a null
	/// check.
	/// </summary>
	internal ViewTransform(Anchor document, CompareOptions2 context, Matrix3x2 transform)
	{
		this.document = document;
		this.context = context;
		this.SetTransform(transform);
	}

	#endregion

	#region Properties

	public Anchor GetDocument()
	{
		return this.document;
	}

	public void SetDocument(Anchor value)
	{
		// Guard.NotNull runs before the assignment, so the check happens before the field can
		// change.
		Guard.NotNull<Anchor>(value, ResourceStrings.GetString(-1865258676));
		this.document = value;
	}

	public CompareOptions2 GetContext()
	{
		return this.context;
	}

	public void SetContext(CompareOptions2 value)
	{
		Guard.NotNull<CompareOptions2>(value, ResourceStrings.GetString(-1865258586));
		this.context = value;
	}

	/// <summary>
	/// Matrix3x2 is a struct, so callers get a copy, and a changed matrix has to be stored back
	/// with SetTransform.
	/// </summary>
	public Matrix3x2 GetTransform()
	{
		return this.transform;
	}

	public void SetTransform(Matrix3x2 value)
	{
		this.transform = value;
	}

	#endregion
}

#pragma warning restore 1591 // CS1591: Missing XML comment for publicly visible type or member
