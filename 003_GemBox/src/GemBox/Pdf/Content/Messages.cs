/*
 * Holds the error text for PDF content handling: fixed messages as string constants, plus static
 * methods that fill message templates with caller-supplied values through the inherited Format
 * helper. Callers pass counts, operand indices, resource subdictionary names, types or color
 * spaces, and get back the finished string. The class is abstract and declares only static
 * members, so it is used as a shared lookup rather than instantiated directly. Because it extends
 * GemBox.Pdf.Messages, base helpers such as Format and Join are reachable here without
 * qualification.
 */
using System.Collections;

namespace GemBox.Pdf.Content;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member.
abstract class Messages : GemBox.Pdf.Messages
{
    public const string MissingOperator = "There are operands without the operator at the end of the PDF content stream.";
    public const string NotAtLeastOneOperand = "The operation does not have at least one operand.";
    public const string InvalidColorOperation = "The color-related operation is not allowed.";
    public const string InvalidGraphicsStateColorEntries = "The graphics state contains color-related entries that are not allowed.";
    /// <summary>
    /// The three end-of-dictionary messages tell apart where reading an inline image dictionary
    /// stopped: input ran out, the 'D' completing the ID operator was absent, or the whitespace
    /// after it was absent.
    /// </summary>
    public const string InvalidInlineImageDictionaryEnd =
        "End-of-file was reached before inline image dictionary was read entirely.";
    public const string InvalidInlineImageDictionaryEnd2 =
        "Missing 'D' character to end the reading of inline image dictionary (ID operator).";
    public const string InvalidInlineImageDictionaryEnd3 =
        "Missing whitespace character to end the reading of inline image dictionary (ID operator).";
    public const string InvalidInlineImageDictionaryCharacter =
        "Invalid character was detected while reading an inline image dictionary.";
    public const string InvalidInlineImageDataEnd =
        "End-of-file was reached before inline image data was read entirely.";
    /// <summary>
    /// The text points the caller to PdfSubpath.Clone(), because a subpath that already belongs to
    /// one collection cannot be added to another.
    /// </summary>
    public const string InvalidSubpath =
        "Subpath is already contained in some PdfSubpathCollection. Use PdfSubpath.Clone() to create a copy " +
        "that is not contained in any PdfSubpathCollection.";
    /// <summary>
    /// Same condition as InvalidImageContentIsInline below, worded for an image supplied to be used
    /// inline rather than an existing image being switched to inline.
    /// </summary>
    public const string InvalidImageContentImageInline =
        "The specified image cannot be used as an inline image because either its stream dictionary has " +
        "indirect descendants or it has stream filters that are not supported in inline images " +
        "(JPXDecode or JBIG2Decode).";
    public const string InvalidImageContentIsInline =
        "The image cannot be made inline because either its stream dictionary has indirect descendants " +
        "or it has stream filters that are not supported in inline images (JPXDecode or JBIG2Decode).";
    /// <summary>
    /// These two messages report opposite conditions, for callers that needed a colored pattern and
    /// those that needed an uncolored one.
    /// </summary>
    public const string InvalidPatternUncolored = "The pattern is uncolored.";
    public const string InvalidPatternColored = "The pattern is colored.";
    public const string ValueIsEmpty = "Value is empty.";
    public const string NoSubpath =
        "The PdfPathContent doesn't contain any PdfSubpath. Use BeginSubpath method before " +
        "using the current method.";
    public const string NotDeviceFamilyColorSpace =
        "Color's space is not device color space (PdfColorSpace.DeviceGray, PdfColorSpace.DeviceRGB, " +
        "or PdfColorSpace.DeviceCMYK).";

    /// <summary>
    /// The parameters are object so ints or other values can be passed as they are; count fills {0}
    /// and expectedCount fills {1}, so (1, 2) reads "The operation has 1 instead of 2 operands."
    /// </summary>
    public static string InvalidNumberOfOperands(object count, object expectedCount)
    {
        return Format("The operation has {0} instead of {1} operands.", count, expectedCount);
    }

    public static string NotOneOperand(object count)
    {
        return Format("The operation has {0} instead of one operand.", count);
    }

    /// <summary>
    /// value names the state in which the operation was rejected and fills {0}.
    /// </summary>
    public static string InvalidStateOperation(object value)
    {
        return Format("The operation is not allowed in {0}.", value);
    }

    public static string MissingOperation(object @operator)
    {
        return Format("The operation with operator {0} is missing.", @operator);
    }

    /// <summary>
    /// operator0 is the operator that was found and operator1 is the partner that should have
    /// closed or opened it.
    /// </summary>
    public static string InvalidEndOperator(object operator0, object operator1)
    {
        return Format("The operator {0} does not have the matching {1} operator.", operator0, operator1);
    }

    /// <summary>
    /// index is the operand's position in the operation, so (0, a found type, an expected type)
    /// places both type names after "index 0".
    /// </summary>
    public static string InvalidOperandType(object index, object type, object expectedType)
    {
        return Format("The operation has an operand at index {0} of type {1} instead of type {2}.", index, type,
            expectedType);
    }

    /// <summary>
    /// The strict bound here and the inclusive bound in OperandLessThanOrEqualTo let callers report
    /// exactly which comparison failed.
    /// </summary>
    public static string OperandLessThan(object index, object value)
    {
        return Format("The operation has an operand at index {0} that is less than {1}.", index, value);
    }

    public static string OperandLessThanOrEqualTo(object index, object value)
    {
        return Format("The operation has an operand at index {0} that is less than or equal to {1}.", index, value);
    }

    /// <summary>
    /// valueMin and valueMax are the allowed bounds; the message is worded as the operand falling
    /// below the first or above the second.
    /// </summary>
    public static string OperandOutOfRange(object index, object valueMin, object valueMax)
    {
        return Format(
            "The operation has an operand at index {0} that is less than {1} or greater than {2}.",
            index, valueMin, valueMax);
    }

    public static string OperandIsNot(object index, object value)
    {
        return Format("The operation has an operand at index {0} that is not {1}.", index, value);
    }

    /// <summary>
    /// The array-operand messages carry two positions: index locates the array among the operands
    /// and itemIndex locates the item inside that array.
    /// </summary>
    public static string OperandArrayItemLessThan(object index, object itemIndex, object value)
    {
        return Format(
            "The operation has an array operand at index {0} whose item at index {1} is less than {2}.",
            index, itemIndex, value);
    }

    public static string OperandArrayItemInvalidType(object index, object itemIndex, object type, object expectedType)
    {
        return Format(
            "The operation has an array operand at index {0} whose item at index {1} of type {2} instead of " +
            "type {3}.", index, itemIndex, type, expectedType);
    }

    public static string OperandArrayItemsAllEqualTo(object index, object value)
    {
        return Format(
            "The operation has an array operand at index {0} whose all items are {1}.", index, value);
    }

    /// <summary>
    /// subdictionary names the resource category searched in the current resource dictionary, and
    /// index is the operand that holds the reference.
    /// </summary>
    public static string InvalidOperandNonExistingResource(object index, object subdictionary)
    {
        return Format(
            "The operation has an operand at index {0} that references a non-existing resource in " +
            "the {1} subdictionary of the current resource dictionary.", index, subdictionary);
    }

    public static string InvalidOperandResourceType(object index, object subdictionary, object type, object expectedType)
    {
        return Format(
            "The operation has an operand at index {0} that references a resource in the {1} subdictionary " +
            "of the current resource dictionary whose type is {2} instead of {3}.",
            index, subdictionary, type, expectedType);
    }

    public static string InvalidOperandResourceTypeEntry(object index, object subdictionary, object expectedType)
    {
        return Format(
            "The operation has an operand at index {0} that references a resource in the {1} subdictionary of " +
            "the current resource dictionary whose type entry is not {2}.",
            index, subdictionary, expectedType);
    }

    /// <summary>
    /// Unlike the other templates, the expected subtypes arrive as a sequence and are joined with
    /// ", " by the base Join before filling {3}.
    /// </summary>
    public static string InvalidOperandResourceSubtypeEntry(object index, object subdictionary, object subtype,
        IEnumerable expectedSubtypes)
    {
        return Format(
            "The operation has an operand at index {0} that references a resource in the {1} subdictionary of " +
            "the current resource dictionary whose subtype entry is {2} instead of {3}.", index, subdictionary, subtype,
            Join(expectedSubtypes, ", ", false));
    }

    /// <summary>
    /// Argument order differs from parameter order: colorSpace fills {0}, its own ColorantCount
    /// fills {1} and the passed colorantCount fills {2}, so passing 3 for a space with
    /// ColorantCount 1 reads "supports 1 colorants and the number of the colorants specified is 3."
    /// </summary>
    public static string InvalidColorantCount(int colorantCount, Colors.PdfColorSpace colorSpace)
    {
        return Format(
            "Invalid number of colorants specified. Color space '{0}' supports {1} colorants " +
            "and the number of the colorants specified is {2}.", colorSpace, colorSpace.ColorantCount, colorantCount);
    }

    /// <summary>
    /// Both values are color space families, so this check compares family kinds rather than
    /// specific color space instances.
    /// </summary>
    public static string InvalidColorSpaceMustBe(Colors.PdfColorSpaceFamily actual, Colors.PdfColorSpaceFamily expected)
    {
        return Format("Invalid color space '{0}'. Color space must be '{1}'.", actual, expected);
    }

    public static string InvalidColorSpaceCantBe(Colors.PdfColorSpaceFamily actual)
    {
        return Format("Color space cannot be '{0}'.", actual);
    }
}
