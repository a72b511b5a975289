/// <summary>
/// Access mode where ReadOnly is zero and so is the default, and Update is 1.
/// </summary>
internal enum FileAccessMode2
{
    ReadOnly = 0,
    Update = 1
}
