using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml;

#pragma warning disable 1591 // CS1591: Missing XML comment for publicly visible type or member

/// <summary>
/// Each throw helper is NoInlining so the throw path stays out of its callers. Every method here
/// throws unconditionally; callers test the condition first and call only on failure.
/// </summary>
internal static class ArgumentGuard
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNull(string paramName)
	{
		// The message is built as a resource prefix, then the parameter name, then a resource
		// suffix.
		ThrowArgumentNull(paramName, ResourceStrings.GetString(-1865162706) + paramName + ResourceStrings.GetString(-1865162724));
	}

	/// <summary>
	/// A null argument raises ArgumentNullException. Any other argument reaching this method raises
	/// ArgumentException.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNullOrInvalid(string argument, string paramName)
	{
		if (argument == null)
		{
			ThrowArgumentNull(paramName, ResourceStrings.GetString(-1865162706) + paramName + ResourceStrings.GetString(-1865162724));
		}
		else
		{
			ThrowArgument(ResourceStrings.GetString(-1865162706) + paramName + ResourceStrings.GetString(-1865162638), paramName);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNotEqual<T>(T value, T validValue, string paramName)
	{
		// The message holds the parameter name, its type, the expected value and the actual value,
		// in that order.
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162673)}{validValue}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfEqual<T>(T value, T invalidValue, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162601)}{invalidValue}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfGreater<T>(T value, T limit, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162512)}{limit}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfLess<T>(T value, T limit, string paramName)
	{
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865162542)}{limit}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfOutOfRange<T>(T value, T min, T max, string paramName)
	{
		// The message lists both bounds, min and then max, before the actual value.
		ThrowArgumentOutOfRange(paramName, $"{ResourceStrings.GetString(-1865162706)}{paramName}{ResourceStrings.GetString(-1865162663)}{typeof(T)}{ResourceStrings.GetString(-1865160904)}{min}{ResourceStrings.GetString(-1865160957)}{max}{ResourceStrings.GetString(-1865162588)}{value}");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowIfNegative(int value, string paramName)
	{
		// This raises ArgumentException, not ArgumentOutOfRangeException like the other range
		// helpers.
		ThrowArgument($"{ResourceStrings.GetString(-1865160841)}{value}{ResourceStrings.GetString(-1865220801)}", paramName);
	}

	/// <summary>
	/// Argument order is message first, then paramName, as in ArgumentException's constructor.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgument(string message, string paramName)
	{
		throw new ArgumentException(message, paramName);
	}

	/// <summary>
	/// Argument order is paramName first, then message; the reverse of ThrowArgument.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentNull(string paramName, string message)
	{
		throw new ArgumentNullException(paramName, message);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ThrowArgumentOutOfRange(string paramName, string message)
	{
		throw new ArgumentOutOfRangeException(paramName, message);
	}
}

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
	/// This constructor stores document and context directly, bypassing the null checks the setters
	/// apply.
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
		// Rejects null, so a document set through this setter is never null. The parameterless
		// constructor also never leaves it null.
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

internal static class XmlNameTableExtensions
{
	/// <summary>
	/// Returns the same table so calls can be chained. Adding a name already present adds no new
	/// entry.
	/// </summary>
	public static XmlNameTable AddAllNames(this XmlNameTable nameTable, IEnumerable<string> names)
	{
		foreach (string name in names)
		{
			nameTable.Add(name);
		}

		return nameTable;
	}

	public static IEnumerable<string> ToNameList(this Type type, string[] names)
	{
		return names;
	}
}

#pragma warning restore 1591 // CS1591: Missing XML comment for publicly visible type or member
