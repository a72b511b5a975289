internal interface ITableInfo {
    int GetFirstCount();
    ColorSpace3 GetFirstPart();
    ColorSpace3 GetSecondPart();
    ColorSpace3 GetThirdPart();
    int GetLength();
    ImageBuffer<ItemKind> GetItems();
}
