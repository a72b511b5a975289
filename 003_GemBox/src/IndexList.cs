
internal interface IndexList {
    Expression GetRow(int index);
    
    int GetRowCount();
}
