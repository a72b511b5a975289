
internal interface IPixelSource : IIntegerBuffer {
    int GetRows();
    
    int GetColumns();
    
    ColorSpace GetCell(int p0, int p1);
}
