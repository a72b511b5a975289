
internal interface PivotKey {
    INodeLink GetStream();
}
