/*
 * Builds exception and diagnostic message text from fixed templates, always formatted with the
 * invariant culture so numbers read the same whatever the current culture is. JoinWithConjunction
 * turns a sequence into readable list text, which FormatListMessage and FormatTypeListMessage
 * embed; every other Format method places its arguments into one template through FormatWith.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GemBox.Email;

internal abstract class MessageFormatter
{
  protected MessageFormatter()
  {
  }

  public static readonly IFormatProvider InvariantProvider = CultureInfo.InvariantCulture;

  public static string JoinWithConjunction(IEnumerable items, string separator, bool? conjunction)
  {
    // Each item is turned into text with ToString; a null sequence makes Cast throw.
    var texts = Enumerable.Cast<object>(items).Select(item => item.ToString()!).ToArray();

    switch (texts.Length)
    {
      case 0:
        return String.Empty;

      case 1:
        return texts[0];

      default:

        // A null conjunction means a plain join, e.g. a, b, c with separator ", ".
        if (conjunction is null)
          return String.Join(separator, texts);

        // ReleaseAndGetString must receive the builder that Acquire returned; it yields the final
        // text.
        var builder = StringBuilderCache.Acquire(16);
        builder.Append(texts[0]);

        // Example with separator ", " and conjunction true: a, b, c gives "a, b and c"; two items
        // give "a and b", with no separator before the conjunction word.
        for (var index = 1; index < texts.Length - 1; index++)
          builder.Append(separator).Append(texts[index]);

        // False selects " or " instead.
        builder.Append(conjunction.GetValueOrDefault() ? " and " : " or ");
        builder.Append(texts[texts.Length - 1]);

        return StringBuilderCache.ReleaseAndGetString(builder);
    }
  }
    
  public static string FormatWith(string format, object?[]? args)
  {
    // A null args array makes String.Format throw ArgumentNullException; null entries inside it
    // print as empty text.
    return String.Format(InvariantProvider, format, args);
  }

  public static string FormatPairMessage(object name, object limit)
  {
    return FormatWith("Argument '{0}' is under {1}.", new object?[] { name, limit });
  }

  public static string FormatItemMessage(object item)
  {
    return FormatWith("'{0}' token must have a parameter.", new object?[] { item });
  }

  public static string FormatValueMessage(object? value)
  {
    return FormatWith("Period '{0}' must be equal or greater than zero.", new object?[] { value });
  }

  public static string FormatNameMessage(object name)
  {
    return FormatWith("Type '{0}' doesn't implement non-generic IEnumerable interface, nor inherits from ICollection.", new object?[] { name });
  }

  public static string FormatKeyMessage(object? key)
  {
    return FormatWith("List '{0}' can't be modified.", new object?[] { key });
  }

  public static string FormatListMessage(object?[]? values)
  {
    // Example: values 2 and 3 give "Message should have 2 or 3 parameters."; a null array makes
    // the join throw.
    return FormatWith("Message should have {0} parameters.", new object?[] { JoinWithConjunction(values!, ", ", false) });
  }

  public static string FormatTypeMessage(object type)
  {
    return FormatWith("Extract the message from '{0}' first.", new object?[] { type });
  }

  public static string FormatSubjectMessage(object? subject)
  {
    return FormatWith("Invalid Ltlf Response '{0}'.", new object?[] { subject });
  }

  public static string FormatSourceTargetMessage(object source, object target)
  {
    return FormatWith("Node {0} is already attached to parent {1}.", new object?[] { source, target });
  }

  public static string FormatIndexMessage(int index)
  {
    return FormatWith("Object was disposed more than {0} times.", new object?[] { index });
  }

  public static string FormatObjectMessage(object? value)
  {
    return FormatWith("Protocol '{0}' doesn't support email.", new object?[] { value });
  }

  public static string FormatTextMessage(string? text)
  {
    return FormatWith("There is already an element '{0}' in root element.", new object?[] { text });
  }

  public static string FormatNameTextMessage(string? name)
  {
    return FormatWith("Element '{0}' is not the first child.", new object?[] { name });
  }

  public static string FormatPathMessage(string path)
  {
    return FormatWith("SMTP server doesn't support {0} extension.", new object?[] { path });
  }

  public static string FormatQuotedMessage(string text)
  {
    return FormatWith("DSN Esmtp '{0}' parameter is missing.", new object?[] { text });
  }

  public static string FormatPairTextMessage(string first, string second)
  {
    return FormatWith("The type '{0}' has already a parent type {1}.", new object[] { first, second });
  }

  public static string FormatValueTextMessage(string? value)
  {
    return FormatWith("Invalid service name '{0}'. Check GemBox.Email documentation.", new object?[] { value });
  }

  public static string FormatTokenMessage(string? token)
  {
    return FormatWith("Cannot determine block size '{0}'.", new object?[] { token });
  }

  public static string FormatRelationMessage(object source, object target)
  {
    return FormatWith("'{0}' cannot be assigned to an array of '{1}'.", new object?[] { source, target });
  }

  /// <summary>
  /// A null maximum appears as empty text, as in "between 1 and , inclusive."
  /// </summary>
  public static string FormatTripleMessage(object name, object minimum, object? maximum)
  {
    return FormatWith("Argument '{0}' must be between {1} and {2}, inclusive.", new object?[] { name, minimum, maximum });
  }

  public static string FormatReferenceMessage(object? reference)
  {
    return FormatWith("'{0}' is not a valid NetBIOS name.", new object?[] { reference });
  }

  public static string FormatTypeListMessage(Type type, string[] names)
  {
    // Names are joined with "and", as in A, B and C.
    return FormatWith("Type '{0}' doesn't form a path for relative Uri {1}.", new object[] { type, JoinWithConjunction(names, ", ", true) });
  }
}
