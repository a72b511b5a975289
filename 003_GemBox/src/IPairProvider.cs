/// <summary>
/// Extends IElement with two slot getters, the first typed by T0 and the second by T1.
/// </summary>
internal interface IPairProvider<T0, T1> : IElement
{
    Slot<T0> GetFirst();

    Slot<T1> GetSecond();
}
