/// <summary>
/// Contract that applies style to the ParseRequest passed in.
/// </summary>
internal interface ReadJob
{
    void ApplyStyle(
        ParseRequest request
    );
}
