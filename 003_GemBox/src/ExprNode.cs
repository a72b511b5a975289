/*
 * ExprNode is the abstract base for data blocks that report a size, an encoder, a stream writer
 * and a clone. Equality rests only on GetNodeType. The base version returns typeof(ExprNode), so
 * any two subclasses that don't override it compare equal. GetHashCode hashes the same type, so
 * the hash stays consistent with Equals. ToString wraps whatever AppendContents writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class ExprNode : IDataBlock, IEquatable<ExprNode>
{
	public abstract uint GetSize();

	public abstract Brush3 GetEncoder();

	public abstract void WriteTo(Stream stream);

	public abstract ExprNode Clone();

	protected ExprNode()
	{
	}

	protected ExprNode(ExprNode original)
	{
	}

	protected virtual Type GetNodeType()
	{
		return typeof(ExprNode);
	}

	public virtual void SetHeader(DrawingContext context)
	{
	}

	public override string ToString()
	{
		StringBuilder item = new StringBuilder(StringTable.GetLabel(-535615905));
		item.Append(StringTable.GetLabel(-535621294));
		// AppendContents returns true when it wrote something, and only then is a space added
		// before the closing brace.
		if (AppendContents(item))
		{
			item.Append(' ');
		}
		item.Append('}');
		return item.ToString();
	}

	protected virtual bool AppendContents(StringBuilder sb)
	{
		// This throws InsufficientExecutionStackException instead of overflowing the stack when
		// overrides recurse through deeply nested nodes.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		sb.Append(StringTable.GetLabel(-535615931));
		sb.Append(GetSize().ToString());
		return true;
	}

	public static bool operator !=(ExprNode a, ExprNode b)
	{
		return !(a == b);
	}

	/// <summary>
	/// Identical references, including two nulls, are equal. A null left side with a non-null right
	/// side gives false through the ?? fallback.
	/// </summary>
	public static bool operator ==(ExprNode a, ExprNode b)
	{
		if ((object)a != b)
		{
			return a?.Equals(b) ?? false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		return EqualityComparer<Type>.Default.GetHashCode(GetNodeType());
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ExprNode);
	}

	/// <summary>
	/// Overrides that add fields should still call this type check, or Equals and GetHashCode stop
	/// agreeing.
	/// </summary>
	public virtual bool Equals(ExprNode other)
	{
		if ((object)this != other)
		{
			if ((object)other != null)
			{
				return GetNodeType() == other.GetNodeType();
			}
			return false;
		}
		return true;
	}
}
