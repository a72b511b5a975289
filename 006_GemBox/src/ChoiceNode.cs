/*
 * An abstract choice node keeps a mode limited to a fixed set of five strings, plus a label that
 * is not checked. Its sealed overrides pass this node to the choice-specific visitor methods, so
 * subclasses cannot change how value, visit, measure and filter calls are routed.
 */
using System;
using System.Globalization;


#nullable disable
internal abstract class ChoiceNode : Node
{
  private static readonly string[] allowedModes;
  private string mode;
  private string label;

  protected ChoiceNode()
  {
  }

  static ChoiceNode()
  {
    // The empty string is an allowed mode, but null is not in the array, so SetMode rejects null.
    ChoiceNode.allowedModes = new string[5]
    {
      string.Empty,
      StringDecoder.Decode(1324882979),
      StringDecoder.Decode(1324883159),
      StringDecoder.Decode(1324883147),
      StringDecoder.Decode(1324883194)
    };
  }

  private static bool IsValidMode(string value)
  {
    return Array.IndexOf<string>(ChoiceNode.allowedModes, value) >= 0;
  }

  public string Mode() => this.mode;

  public void SetMode(string value)
  {
    // A rejected value throws before assignment, which leaves the previous mode in place.
    if (!ChoiceNode.IsValidMode(value))
      throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(1324883177), value));
    this.mode = value;
  }

  public string Label() => this.label;

  /// <summary>
  /// Any value, including null, is stored as is.
  /// </summary>
  public void SetLabel(string value) => this.label = value;

  public sealed override IVisitor.VisitResult AcceptValue(IVisitor visitor)
  {
    return visitor.GetChoiceValue(this);
  }

  public sealed override void AcceptVisit(IVisitor visitor, VisitContext context)
  {
    visitor.VisitChoice(context, this);
  }

  public sealed override double AcceptMeasure(IVisitor visitor)
  {
    return visitor.MeasureChoice(this);
  }

  public sealed override bool AcceptFilter(IFilterVisitor visitor) => visitor.FilterChoice(this);
}
