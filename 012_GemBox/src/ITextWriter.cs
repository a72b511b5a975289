/// <summary>
/// Text writer fed numbered attribute values, then commits attributes and elements.
/// </summary>
internal interface ITextWriter
{
    void SetAttribute(
        int number,
        string value
    );

    void CommitAttribute(
        string name,
        int namespaceNumber,
        int valueNumber
    );

    void CommitElement();
}
