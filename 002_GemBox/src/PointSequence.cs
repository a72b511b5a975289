/*
 * Represents a box read from a stream as a rectangle header, an unsigned count, and that many
 * short coordinate pairs. ReadFromStream parses these in that order. Execute replays the points
 * into the current path of a graphics state tracker inside a path scope. Equality, hashing and
 * copying combine the base box with the three fields. The point list uses the list's default
 * equality, which compares references, so separately read sequences are not equal even when their
 * points match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

internal sealed class PointSequence : Box
{
	private readonly IntRect header;
	/// <summary>
	/// Read as the number of points that follow, and also passed to AddPoints, cast to int, as its
	/// second argument.
	/// </summary>
	private readonly uint flags;
	private readonly IReadOnlyList<ShortPair> points;

	private PointSequence(ResourceContext2 context, uint type, IntRect header, uint flags, IReadOnlyList<ShortPair> points) : base(context, type)
	{
		this.header = header;
		this.flags = flags;
		this.points = points;
	}

	/// <summary>Copy constructor.</summary>
	protected PointSequence(PointSequence original) : base((Box)original)
	{
		header = original.header;
		flags = original.flags;
		// The point list is shared rather than duplicated, so a copy stays equal to its original
		// under the reference comparison of the list.
		points = original.points;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override System.Type GetRuntimeType() { return typeof(PointSequence); }

	public IntRect GetHeader()
	{
		return header;
	}

	public uint GetFlags()
	{
		return flags;
	}

	public IReadOnlyList<ShortPair> GetPoints()
	{
		return points;
	}

	public static PointSequence ReadFromStream(Stream stream, ResourceContext2 context, uint type)
	{
		var header = IntRect.Read(stream);
		var flags = StreamExtensions5.ReadUInt32(stream);

		var points = new List<ShortPair>();
		// The long index covers the full uint range; an int index would overflow before reaching
		// counts above int.MaxValue.
		for (long i = 0; i < flags; i++)
		{
			points.Add(ShortPair.Read(stream));
		}

		return new PointSequence(context, type, header, flags, points);
	}


	public override void Execute(GraphicsStateTracker tracker)
	{
		// An empty sequence returns before opening a path scope, so it leaves the tracker's path
		// untouched.
		if (GetPoints().Count == 0)
			return;

		// The using block disposes the scope once the points are added, even if AddPoints throws.
		using (GraphicsStateTracker.PathScope scope = tracker.BeginPathScope())
		{
			scope.GetPath().AddPoints(GetPoints().Select(point => (Vector2)point), (int)GetFlags());
		}
	}

	public override string ToString()
	{
		var builder = new StringBuilder(ResourceStrings.ResolveString(1898433202));
		builder.Append(ResourceStrings.ResolveString(1898437097));

		// A space goes before the closing brace only when fields were written; this override
		// always reports true.
		if (AppendFields(builder))
		{
			builder.Append(' ');
		}

		builder.Append('}');

		return builder.ToString();
	}

	protected override bool AppendFields(StringBuilder stringBuilder)
	{
		// The separator is added only if the base box wrote fields of its own.
		if (base.AppendFields(stringBuilder))
		{
			stringBuilder.Append(ResourceStrings.ResolveString(1898437567));
		}

		stringBuilder.Append(ResourceStrings.ResolveString(1898438463));
		stringBuilder.Append(GetHeader().ToString());
		stringBuilder.Append(ResourceStrings.ResolveString(1898435664));
		stringBuilder.Append(GetFlags().ToString());
		stringBuilder.Append(ResourceStrings.ResolveString(1898435649));
		// The list is appended as an object, so its own ToString output is used rather than its
		// elements.
		stringBuilder.Append((object)GetPoints());

		return true;
	}

	public static bool operator !=(PointSequence left, PointSequence right)
	{
		return !(left == right);
	}

	public static bool operator ==(PointSequence left, PointSequence right)
	{
		// The reference check covers two nulls or the same instance; otherwise a non-null left
		// defers to Equals.
		return (object)left == right || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		// Folds the base hash and each field's hash with a fixed multiplier, using the same fields
		// that Equals compares.
		return ((base.GetHashCode() * -1521134295 + EqualityComparer<IntRect>.Default.GetHashCode(header)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(flags)) * -1521134295 + EqualityComparer<IReadOnlyList<ShortPair>>.Default.GetHashCode(points);
	}

	/// <inheritdoc />
	public override bool Equals(object obj)
	{
		return Equals(obj as PointSequence);
	}

	/// <summary>
	/// Sends the Box overload through the object overload, so a box of another type reaches the
	/// typed Equals as null.
	/// </summary>
	sealed public override bool Equals(Box other)
	{
		return Equals((object)other);
	}

	/// <summary>Determines whether the specified instance is considered equal to this instance.</summary>
	/// <param name="other">Object to compare to.</param>
	/// <returns>true if the specified instance is considered equal to this instance; otherwise false.</returns>
	public bool Equals(PointSequence other)
	{
		// After the same-reference check, the base box, header, flags and list reference must all
		// match.
		return (object)this == other || (base.Equals((Box)other) && EqualityComparer<IntRect>.Default.Equals(header, other.header) && EqualityComparer<uint>.Default.Equals(flags, other.flags) && EqualityComparer<IReadOnlyList<ShortPair>>.Default.Equals(points, other.points));
	}

	/// <summary>Clones this instance.</summary>
	/// <returns>A clone of this instance.</returns>
	public override PointSequence Copy()
	{
		// Uses the copy constructor, so the clone shares this instance's point list.
		return new PointSequence(this);
	}
}
