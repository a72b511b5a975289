internal interface FontRegistry {
    string TransformText(string text, CachedImage image);
}
