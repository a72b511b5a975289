
internal interface Comparer2 {
    
    bool Matches(Expression p0);
}
