/// <summary>
/// Abstract base for nodes whose equality and hash code depend only on GetIdentityType, never on
/// member values. Two distinct instances are equal whenever that type matches. Subclasses supply
/// the version, colour, saving and cloning. ToString wraps whatever AppendMembers writes, which by
/// default is the version.
/// </summary>
internal abstract class ComparableNode : IStreamSerializable, System.IEquatable<ComparableNode>
{
	public abstract uint GetVersion();

	public abstract ColorValue2 GetColor();

	public abstract void Save(System.IO.Stream stream);

	public abstract ComparableNode Clone();

	protected ComparableNode()
	{
	}

	protected ComparableNode(ComparableNode original)
	{
	}

	/// <summary>
	/// Because the default is ComparableNode itself, every subclass that does not override this
	/// compares equal to every other such instance.
	/// </summary>
	protected virtual System.Type GetIdentityType()
	{
		return typeof(ComparableNode);
	}

	public virtual void Accept(NodeVisitor2 visitor)
	{
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(ResourceStrings.GetString(-1865250463));
		stringBuilder.Append(ResourceStrings.GetString(-1865244562));
		// A true result means members were written, so a space is added before the closing brace.
		if (AppendMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected virtual bool AppendMembers(System.Text.StringBuilder builder)
	{
		// Throws InsufficientExecutionStackException instead of overflowing the stack when
		// overrides recurse through deeply nested members.
		System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append(ResourceStrings.GetString(-1865250469));
		builder.Append(GetVersion().ToString());
		return true;
	}

	public override int GetHashCode()
	{
		return System.Collections.Generic.EqualityComparer<System.Type>.Default.GetHashCode(GetIdentityType());
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as ComparableNode);
	}

	public virtual bool Equals(ComparableNode other)
	{
		if ((object)this != other)
		{
			if ((object)other != null)
			{
				return GetIdentityType() == other.GetIdentityType();
			}
			return false;
		}
		return true;
	}

	public static bool operator !=(ComparableNode left, ComparableNode right)
	{
		return !(left == right);
	}

	public static bool operator ==(ComparableNode left, ComparableNode right)
	{
		// If both sides are null, or both are the same reference, the result is true. A null left
		// side with a non-null right side gives false, and all other cases defer to Equals.
		if ((object)left != right)
		{
			if ((object)left != null)
			{
				return left.Equals(right);
			}
			return false;
		}
		return true;
	}
}
