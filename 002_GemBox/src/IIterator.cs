/// <summary>
/// A typed iterator whose Value hides the object-returning Value inherited from IIteratorState.
/// </summary>
internal interface IIterator<T> : IIteratorState, IFlushable2 {
	new T Value();
}
