internal interface IFormatContainer : IDrawingMetrics {
    int GetCapacity();
    int GetWidth2();
    bool Contains(int x, int y);
    Slice GetItemAt(int x, int y);
}
