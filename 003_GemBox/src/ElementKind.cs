/// <summary>
/// Kinds of drawn elements, numbered from Text (0) to Mark (6).
/// </summary>
internal enum ElementKind
{
    Text = 0,
    Path = 1,
    Image = 2,
    Form = 3,
    Shading = 4,
    Group = 5,
    Mark = 6
}
