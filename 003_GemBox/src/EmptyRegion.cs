/*
 * Expression node standing for nothing: it has zero size, an empty fill colour, writes no bytes
 * and offers a shared instance through GetInstance. Equality, hashing and content printing defer
 * to ExprNode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class EmptyRegion : ExprNode, IEquatable<EmptyRegion>
{
	protected EmptyRegion(EmptyRegion obj)
		: base(obj)
	{
	}

	public EmptyRegion()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly EmptyRegion instance = new EmptyRegion();

	protected override Type GetNodeType()
	{
		return typeof(EmptyRegion);
	}

	public override uint GetSize()
	{
		return 0;
	}

	public static EmptyRegion GetInstance()
	{
		return instance;
	}

	public override Brush3 GetFill()
	{
		return Brush3.EmptyColor;
	}

	public override void WriteTo(Stream output)
	{
	}

	public override string ToString()
	{
		var sb = new StringBuilder(StringTable.GetLabel(-535615217));
		sb.Append(StringTable.GetLabel(-535621294));
		// The space before the closing brace is added only when the base class reports that it
		// wrote contents.
		if (this.AppendContents(sb))
		{
			sb.Append(' ');
		}
		sb.Append('}');
		return sb.ToString();
	}

	protected override bool AppendContents(StringBuilder sb)
	{
		return base.AppendContents(sb);
	}

	public static bool operator !=(EmptyRegion left, EmptyRegion right)
	{
		return !(left == right);
	}

	public static bool operator ==(EmptyRegion left, EmptyRegion right)
	{
		return ReferenceEquals(left, right) || ((object)left != null && left.Equals(right));
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		return this.Equals(obj as EmptyRegion);
	}

	/// <summary>
	/// Routes through Equals(object), where a node of any other type becomes null before the typed
	/// overload runs.
	/// </summary>
	public sealed override bool Equals(ExprNode other)
	{
		return this.Equals((object)other);
	}

	public bool Equals(EmptyRegion other)
	{
		return ReferenceEquals(this, other) || base.Equals((ExprNode)other);
	}

	/// <summary>
	/// Uses the copy constructor so the base state is carried over.
	/// </summary>
	public override ExprNode Clone()
	{
		return new EmptyRegion(this);
	}
}
