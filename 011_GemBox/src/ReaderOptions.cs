#pragma warning disable CS0108
#nullable enable

internal interface ReaderOptions {
bool HasSelection();
ItemSelection GetSelection();
}
