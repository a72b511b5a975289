/*
 * Maps table labels and types to factory functions that build IBinaryLoadable objects from an
 * IFontSource. The constructor registers a fixed set of types, and one shared instance is exposed
 * through GetInstance. Lookups work either by label or by type. An unknown label produces an hrb
 * built from that label instead of failing, while an unregistered type throws. Register keeps the
 * three dictionaries in step, so each label, its type and its factory stay linked.
 */
using System;
using System.Collections.Generic;

internal sealed class TypeRegistry
{
	/// <summary>
	/// Label-to-factory lookup, used by Create(string, IFontSource).
	/// </summary>
	private readonly Dictionary<string, Func<IFontSource, IBinaryLoadable>> factoriesByName = new();
	/// <summary>
	/// Reverse lookup from a type to its label, used by GetNameOf.
	/// </summary>
	private readonly Dictionary<Type, string> namesByType = new();
	/// <summary>
	/// Type-to-factory lookup, used by the generic Create.
	/// </summary>
	private readonly Dictionary<Type, Func<IFontSource, IBinaryLoadable>> factoriesByType = new();

	public TypeRegistry()
	{
		this.Register<htv>(ResourceStrings.GetString(-1865257806), htv.bsrf);
		this.Register<fjw>(ResourceStrings.GetString(-1865270855), fjw.bbrb);
		this.Register<FontHeadTable>(ResourceStrings.GetString(-1865270888), FontHeadTable.Load);
		this.Register<FontHeader>(ResourceStrings.GetString(-1865271283), FontHeader.ReadFrom);
		this.Register<btq>(ResourceStrings.GetString(-1865271225), btq.afjl);
		this.Register<ahr>(ResourceStrings.GetString(-1865269596), ahr.uaa);
		this.Register<byo>(ResourceStrings.GetString(-1865269591), byo.agmn);
		this.Register<ahq>(ResourceStrings.GetString(-1865271220), ahq.tzd);
		this.Register<ggy>(ResourceStrings.GetString(-1865271149), ggy.bilk);
		this.Register<OffsetTable>(ResourceStrings.GetString(-1865269602), OffsetTable.banh);
		this.Register<DecodeContext>(ResourceStrings.GetString(-1865269629), DecodeContext.zva);
		this.Register<jto>(ResourceStrings.GetString(-1865259453), jto.cgau);
		this.Register<IndexedTable>(ResourceStrings.GetString(-1865270866), IndexedTable.ReadFrom);
		this.Register<IndexedColorTable>(ResourceStrings.GetString(-1865270893), IndexedColorTable.bdug);
		this.Register<ElementInfo>(ResourceStrings.GetString(-1865259331), ElementInfo.bdef);
		this.Register<GlyphLayoutReader>(ResourceStrings.GetString(-1865259358), GlyphLayoutReader.Read);
		this.Register<ShortArrayBlock>(ResourceStrings.GetString(-1865269624), ShortArrayBlock.Load);
		this.Register<jvy>(ResourceStrings.GetString(-1865269507), jvy.cgne);
		this.Register<ByteBlob>(ResourceStrings.GetString(-1865269534), ByteBlob.FromStream);
		this.Register<EffectRecord>(ResourceStrings.GetString(-1865259369), EffectRecord.ReadFrom);
		this.Register<PostTable>(ResourceStrings.GetString(-1865269651), PostTable.Load);
		this.Register<fmt>(ResourceStrings.GetString(-1865265008), fmt.bclj);
		this.Register<GlyphList>(ResourceStrings.GetString(-1865265019), GlyphList.Load);
	}

	/// <summary>
	/// Built once by the static initializer, so the constructor's registrations happen a single
	/// time.
	/// </summary>
	private static readonly TypeRegistry Instance = new TypeRegistry();
	public static TypeRegistry GetInstance() => Instance;

	public string GetNameOf(Type a)
	{
		// Returns null when the type was never registered.
		this.namesByType.TryGetValue(a, out var result);
		return result;
	}

	public string GetNameOf<TType>()
	{
		this.namesByType.TryGetValue(typeof(TType), out var result);
		return result;
	}

	internal IEnumerable<Type> GetRegisteredTypes()
	{
		// Returns a live view of the dictionary keys, not a copy.
		return namesByType.Keys;
	}

	internal IEnumerable<string> GetRegisteredNames()
	{
		return namesByType.Values;
	}

	private void Register<T>(string label, Func<IFontSource, T> constructor) where T : IBinaryLoadable
	{
		lock (factoriesByName)
		{
			// A duplicate label is skipped completely, so the first registration wins; reusing a
			// type under a new label makes namesByType.Add throw.
			if (!factoriesByName.ContainsKey(label))
			{
				// The cast through object relies on delegate covariance, so it works only when T
				// is a reference type.
				factoriesByName.Add(label, (Func<IFontSource, IBinaryLoadable>)(object)constructor);
				namesByType.Add(typeof(T), label);
				factoriesByType.Add(typeof(T), (Func<IFontSource, IBinaryLoadable>)(object)constructor);
			}
		}
	}

	internal IBinaryLoadable Create(string label, IFontSource p)
	{
		Func<IFontSource, IBinaryLoadable> constructor;
		// Unknown labels still produce an object, built from the label, instead of throwing.
		if (!factoriesByName.TryGetValue(label, out constructor)) return new hrb(label);
		return constructor(p);
	}

	internal TTable Create<TTable>(IFontSource p) where TTable : IBinaryLoadable
	{
		// The factory's result is cast to TTable; this holds because Register stored it under
		// typeof(TTable).
		if (factoriesByType.TryGetValue(typeof(TTable), out var c)) return (TTable)c(p);
		throw new Exception(ResourceStrings.GetString(-1865269545));
	}
}
