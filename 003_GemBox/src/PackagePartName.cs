/*
 * Names a package part by a path and can hold the part it resolves to. Public constructors build
 * the name from a path or from directory pieces. The internal one pairs an existing name with a
 * part. Path, directory and parent are derived from the Uri in the name, and equality and hashing
 * go through PackageHelper. The ICellStyleHandle members give that helper direct access to the
 * stored name, the part and a deleted flag.
 */
using System;
using System.Collections.Generic;

internal sealed class PackagePartName : ICellStyleHandle, IEquatable<ICellStyleHandle>, IEquatable<PackagePartName>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private FontPathResolver name;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ElementBase2 package;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private bool isDeleted;

	public PackagePartName(string path)
	{
		name = FontPathResolver.bgmh(null, path);
	}

	public PackagePartName(string directory, string fileName)
	{
		// The directory text passes through UriSegmentHelper.wjj, and a label is put in front of
		// the file name before the two are combined.
		name = FontPathResolver.bgmh(UriSegmentHelper.wjj(directory), StringTable.GetLabel(-535405514) + fileName);
	}

	public PackagePartName(string parentDirectory, string directory, string fileName)
	{
		name = FontPathResolver.bgmh(UriSegmentHelper.wjj(parentDirectory, directory), StringTable.GetLabel(-535405514) + fileName);
	}

	internal PackagePartName(FontPathResolver name, ElementBase2 package)
	{
		this.name = name;
		this.package = package;
	}

	internal static PackagePartName CreateFromPart(ElementBase2 part)
	{
		if (part == null)
		{
			// A null part gives a null name instead of throwing.
			return null;
		}
		return new PackagePartName(FontPathResolver.bgmi(part.GetOwner()), part);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal ElementBase2 ResolvedPart
	{
		get
		{
			// The lookup always runs, and a name marked deleted then hides its result.
			ElementBase2 part = PackageHelper.awjp(this);
			if (!isDeleted)
			{
				return part;
			}
			return null;
		}
	}

	public string GetPath()
	{
		// With no Uri from bgmf() the text is returned as it is. Otherwise its first three
		// characters are dropped.
		if (name.bgmf() == null)
		{
			return name.bgmg();
		}
		return name.bgmg().Substring(3);
	}

	internal string GetDirectory()
	{
		string fileName;
		// Only the directory part of the split is used.
		SplitPath(name.bgmf(), out var directory, out fileName);
		return directory;
	}

	internal string GetParentDirectory()
	{
		string parent;
		SplitPath(name.bgmf(), out var directory, out parent);
		// One trailing slash is trimmed from the second part of the split.
		if (StringHelper.cuzx(parent, '/'))
		{
			parent = parent.Substring(0, parent.Length - 1);
		}
		return parent;
	}

	private static void SplitPath(Uri uri, out string first, out string second)
	{
		bool isRoot;
		string path;
		// Without a Uri, or when UriFactory.bkeo fails, both outputs are null. For a root path
		// only the second output is set.
		if (uri != null && UriFactory.bkeo(uri, out isRoot, out path))
		{
			if (isRoot)
			{
				first = null;
				second = path;
			}
			else
			{
				first = ResourceKey.afsb(path, out second).afry();
			}
		}
		else
		{
			first = null;
			second = null;
		}
	}

	internal ICollection<PackageRelationship> GetRelationships()
	{
		// Wraps the resolved part's child collection, making each child a PackageRelationship
		// whose source is this name. The lookup has no null check.
		return new RelationshipCollection<PackagePartName, PackageRelationship>(PackageHelper.awjp(this).GetChildCollection(), this, (PackagePartName source, StyledElementBase element) => new PackageRelationship(source, element.__n0618377ecea7c97cc278e372(), element));
	}

	public bool Equals(PackagePartName other)
	{
		// Equals, the object override, the ICellStyleHandle comparison and GetHashCode all go to
		// PackageHelper, so they agree with one another.
		return PackageHelper.awjr(this, other);
	}

	public override bool Equals(object obj)
	{
		PackagePartName other = obj as PackagePartName;
		if (other != null)
		{
			return PackageHelper.awjr(this, other);
		}
		return false;
	}

	public override int GetHashCode()
	{
		return PackageHelper.awjs(this);
	}

	public override string ToString()
	{
		return GetPath();
	}

	bool IEquatable<ICellStyleHandle>.Equals(ICellStyleHandle other)
	{
		return PackageHelper.awjr(this, other);
	}

	ref FontPathResolver ICellStyleHandle.GetStyleData()
	{
		return ref name;
	}

	ElementBase2 ICellStyleHandle.GetStyle()
	{
		return package;
	}

	void ICellStyleHandle.SetStyle(ElementBase2 value)
	{
		package = value;
	}

	bool ICellStyleHandle.IsLocked()
	{
		return isDeleted;
	}

	void ICellStyleHandle.SetLocked(bool value)
	{
		isDeleted = value;
	}

	bool ICellStyleHandle.HasStyle()
	{
		// Always false for this type.
		return false;
	}
}
