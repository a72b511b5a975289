
/// <summary>
/// The Add overloads return an int, taken here as the index of the added formatting for later
/// lookup or removal.
/// </summary>
internal interface IConditionalFormattingCollection
{
    int AddConditionalFormatting(RangeAddress[] regions, IConditionalFormat rule);

    int AddConditionalFormatting(RangeAddress[] regions, IConditionalFormat rule1, IConditionalFormat rule2);

    int AddConditionalFormatting(RangeAddress[] regions, IConditionalFormat[] rules);

    int AddConditionalFormatting(IRuleCollection formatting);

    IConditionalFormat CreateConditionalFormattingRule(ConditionOperator comparisonOperation, string formula1, string formula2);

    IConditionalFormat CreateConditionalFormattingRule(ConditionOperator comparisonOperation, string formula1);

    IConditionalFormat CreateConditionalFormattingRule(string formula);

    IRuleCollection GetConditionalFormattingAt(int index);

    int NumConditionalFormattings
    {
        get;
    }

    void RemoveConditionalFormatting(int index);
}
