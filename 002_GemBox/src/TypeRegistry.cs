/*
 * An XML name table layered over another. Lookups and additions first consult an inner table and
 * fall back to this table's own storage. The inner table is either the given parent or a shared
 * default holding seven resolved names. Factories build a registry and add groups of names; the
 * interning variant stops storing new names once those groups are added.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

internal class TypeRegistry : NameTable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly XmlNameTable innerTable;

	protected TypeRegistry(XmlNameTable nametable)
	{
		// With a null parent, the shared DefaultTable is used, so its names resolve to one shared
		// instance.
		this.innerTable = nametable ?? DefaultTable;
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly XmlNameTable DefaultTable = XmlNameTableExtensions.AddAll(new NameTable(), new string[]
	{
		ResourceStrings.ResolveString(1898341720),
		ResourceStrings.ResolveString(1898322649),
		ResourceStrings.ResolveString(1898341714),
		ResourceStrings.ResolveString(1898190546),
		ResourceStrings.ResolveString(1898419547),
		ResourceStrings.ResolveString(1898406537),
		ResourceStrings.ResolveString(1898114958),
	});

	public static TypeRegistry Create(TypeRegistry? parent, IEnumerable<IEnumerable<string>> namespaces)
	{
		var nameTable = new TypeRegistry(parent);
		nameTable.AddNames(namespaces);
		return nameTable;
	}

	public static TypeRegistry Create(TypeRegistry? parent, params IEnumerable<string>[] namespaces)
		=> Create(parent, namespaces.AsEnumerable());

	public static TypeRegistry Create(IEnumerable<IEnumerable<string>> namespaces)
		=> Create(null, namespaces);

	public static TypeRegistry Create(params IEnumerable<string>[] namespaces)
		=> Create(namespaces.AsEnumerable());

	public static TypeRegistry CreateInterning(TypeRegistry? parent, IEnumerable<IEnumerable<string>> namespaces)
	{
		var nameTable = new InterningNameTable(parent);
		nameTable.AddNames(namespaces);
		return nameTable;
	}

	public static TypeRegistry CreateInterning(TypeRegistry? parent, params IEnumerable<string>[] namespaces)
		=> CreateInterning(parent, namespaces.AsEnumerable());

	public static TypeRegistry CreateInterning(IEnumerable<IEnumerable<string>> namespaces)
		=> CreateInterning(null, namespaces);

	public static TypeRegistry CreateInterning(params IEnumerable<string>[] namespaces)
		=> CreateInterning(null, namespaces);

	/// <summary>
	/// A null sequence adds nothing; each inner sequence goes to AddAll on this table.
	/// </summary>
	protected virtual void AddNames(IEnumerable<IEnumerable<string>>? namespaces)
	{
		if (namespaces is not null)
		{
			foreach (var @namespace in namespaces)
			{
				XmlNameTableExtensions.AddAll(this, @namespace);
			}
		}
	}

	public override string Add(char[] array, int offset, int length)
	{
		// A name already in the inner table is returned from there and not stored here, so strings
		// stay shared with the parent.
		return innerTable.Get(array, offset, length) ?? base.Add(array, offset, length);
	}

	public override string Add(string s)
	{
		return innerTable.Get(s) ?? base.Add(s);
	}

	public override string Get(char[] array, int offset, int length)
	{
		return innerTable.Get(array, offset, length) ?? base.Get(array, offset, length);
	}

	public override string Get(string s)
	{
		return innerTable.Get(s) ?? base.Get(s);
	}

	private sealed class InterningNameTable : TypeRegistry
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool namesAdded;

		public InterningNameTable(XmlNameTable nametable) : base(nametable)
		{ }

		/// <summary>
		/// namesAdded is set even when namespaces is null, so the table stops storing names right
		/// after its factory returns.
		/// </summary>
		protected override void AddNames(IEnumerable<IEnumerable<string>>? namespaces)
		{
			base.AddNames(namespaces);
			namesAdded = true;
		}

		public override string Add(char[] array, int offset, int length)
		{
			// Once the initial names are in, Add only looks up: a known name returns its stored
			// instance, and an unknown one returns a new string that is never stored, so Get will
			// not find it later.
			if (namesAdded)
			{
				return Get(array, offset, length) ?? new string(array, offset, length);
			}

			return base.Add(array, offset, length);
		}

		public override string Add(string s)
		{
			if (namesAdded)
			{
				return Get(s) ?? s;
			}

			return base.Add(s);
		}
	}
}
