
/// <summary>
/// Rules are addressed by zero-based index below NumberOfRules.
/// </summary>
internal interface IRuleCollection
{
    RangeAddress[] GetFormattingRanges();

    void SetRule(int index, IConditionalFormat rule);

    void AddRule(IConditionalFormat rule);

    IConditionalFormat GetRule(int index);

    int NumberOfRules
    {
        get;
    }
}
