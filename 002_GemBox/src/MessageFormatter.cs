using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using GemBox.Pdf.Objects;

internal abstract class MessageFormatter : FormatHelpers
{
	protected MessageFormatter()
	{
	}

	/// <summary>
	/// Places the value between two resource strings; a null value adds nothing between them.
	/// </summary>
	public static string WrapValue(object value)
	{
		return ResourceStrings.ResolveString(1898119926) + value?.ToString() + ResourceStrings.ResolveString(1898119965);
	}

	/// <summary>
	/// Positive, negative and zero counts each use their own text; negative counts are shown as
	/// their magnitude.
	/// </summary>
	public static string DescribeCount(int count, bool alternative)
	{
		if (count > 0)
			return ResourceStrings.ResolveString(1898120124) + count.ToString();
		if (count < 0)
			return ResourceStrings.ResolveString(1898119190) + (-count).ToString();
		if (!alternative)
			return ResourceStrings.ResolveString(1898119287);
		return ResourceStrings.ResolveString(1898119379);
	}

	public static string FormatArgs(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119393), new object[] { value });
	}

	public static string FormatArgs(IEnumerable values)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119393), new object[] { JoinItems(values, ResourceStrings.ResolveString(1898437567), false) });
	}

	public static string FormatSingle(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119479), new object[] { value });
	}

	public static string FormatPair(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119509), new object[] { first, second });
	}

	public static string FormatItem2(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898119667), new object[] { value });
	}

	public static string FormatNode(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120764), new object[] { value });
	}

	public static string FormatTarget(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120830), new object[] { value });
	}

	public static string FormatSource2(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120840), new object[] { value });
	}

	public static string FormatKey(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120869), new object[] { value });
	}

	public static string FormatName2(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120937), new object[] { value });
	}

	public static string FormatRange2(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120967), new object[] { first, second });
	}

	public static string FormatMismatch(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898121079), new object[] { first, second });
	}

	public static string FormatType(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898121141), new object[] { value });
	}

	public static string FormatTriple2(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120374), new object[] { first, second, third });
	}

	public static string FormatOrder(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120428), new object[] { first, second });
	}

	public static string FormatState(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120490), new object[] { value });
	}

	public static string FormatLength(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120561), new object[] { value });
	}

	public static string FormatBounds(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120585), new object[] { first, second });
	}

	public static string FormatConflict(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898120700), new object[] { first, second });
	}

	public static string FormatValueRef(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134043), new object[] { value });
	}

	public static string FormatComparison(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134019), new object[] { first, second });
	}

	public static string FormatOption(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134084), new object[] { value });
	}

	public static string FormatSymbol(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134181), new object[] { value });
	}

	public static string FormatLimit(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134288), new object[] { first, second });
	}

	public static string FormatIdentifier(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134429), new object[] { value });
	}

	public static string FormatAssignment(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134467), new object[] { first, second });
	}

	public static string FormatMissing(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133508), new object[] { first, second });
	}

	public static string FormatSequence(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133599), new object[] { first, second, third });
	}

	public static string FormatCollection(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133662), new object[] { first, second });
	}

	public static string FormatContext(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133673), new object[] { value });
	}

	public static string FormatReference(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898133800), new object[] { value });
	}

	public static string FormatProperty(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898135135), new object[] { first, second, third });
	}

	public static string FormatRelation(object first, object second)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898135320), new object[] { first, second });
	}

	public static string FormatDeclaration(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898135526), new object[] { value });
	}

	public static string FormatExpectation(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134585), new object[] { value });
	}

	public static string FormatLocation(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134631), new object[] { value });
	}

	public static string FormatFailure(object value)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134697), new object[] { value });
	}

	public static string FormatDetail(object first, object second, object third)
	{
		return FormatInvariant(ResourceStrings.ResolveString(1898134798), new object[] { first, second, third });
	}
}
