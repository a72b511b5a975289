/*
 * Two-part, case-insensitive key written as "left/right". Both parts are lowercased with the
 * invariant culture, and equality and hashing go through them. Strings convert implicitly through
 * the parsing constructor, so an invalid string throws at the conversion.
 */
using System;
using System.Diagnostics;
using GemBox.Document;


internal struct NameKey : IEquatable<NameKey>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string left;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string right;

	public NameKey(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			throw new ArgumentException(ResourceStrings.GetString(-1865039491), ResourceStrings.GetString(-1865055809));
		}
		// Exactly one '/' is allowed: "Text/Plain" gives "text" and "plain", while "a/b/c" splits
		// into three parts and throws. "a/" leaves an empty right part, which Initialize rejects.
		string[] array = value.Split('/');
		if (array.Length != 2)
		{
			throw new ArgumentException(ResourceStrings.GetString(-1865055836), ResourceStrings.GetString(-1865055861));
		}
		// A struct constructor must assign every field before it can call an instance method such
		// as Initialize.
		left = (right = null);
		Initialize(array[0], array[1]);
	}

	public NameKey(string leftPart, string rightPart)
	{
		left = (right = null);
		Initialize(leftPart, rightPart);
	}

	private void Initialize(string leftPart, string rightPart)
	{
		if (string.IsNullOrEmpty(leftPart))
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1865055760));
		}
		if (string.IsNullOrEmpty(rightPart))
		{
			throw new ArgumentNullException(ResourceStrings.GetString(-1865055771));
		}
		left = leftPart.ToLowerInvariant();
		right = rightPart.ToLowerInvariant();
	}

	public string GetLeft()
	{
		// A default NameKey has null parts, so the getters fill in fixed resource defaults on
		// first use.
		if (left == null)
		{
			left = ResourceStrings.GetString(-1865258864);
		}
		return left;
	}

	public string GetRight()
	{
		if (right == null)
		{
			right = ResourceStrings.GetString(-1864898505);
		}
		return right;
	}

	public override int GetHashCode()
	{
		return HashCombiner.Of(GetLeft().GetHashCode(), GetRight().GetHashCode());
	}

	public override string ToString()
	{
		return GetLeft() + ResourceStrings.GetString(-1865223420) + GetRight();
	}

	public override bool Equals(object obj)
	{
		if (obj is NameKey justifiedText)
		{
			return this == justifiedText;
		}
		return false;
	}

	public bool Equals(NameKey other)
	{
		return this == other;
	}

	public static implicit operator string(NameKey justifiedText)
	{
		return justifiedText.ToString();
	}

	public static implicit operator NameKey(string stringifiedFontDef)
	{
		return new NameKey(stringifiedFontDef);
	}

	public static bool operator ==(NameKey left, NameKey right)
	{
		// Comparing the joined strings while ignoring case agrees with the hash, since constructed
		// parts are already lowercase.
		return string.Equals(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
	}

	public static bool operator !=(NameKey left, NameKey right)
	{
		return !string.Equals(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
	}
}
