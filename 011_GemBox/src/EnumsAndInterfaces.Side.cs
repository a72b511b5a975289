#pragma warning disable CS0108
#nullable enable

internal enum Side : int {
    Left = 0,
    Top = 1,
    Right = 2,
    Bottom = 3,
}
