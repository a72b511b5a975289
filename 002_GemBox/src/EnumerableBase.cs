internal interface EnumerableBase<T> : IIterable {
    IIterator<T> GetEnumerator();
}
