internal interface ICopyable
{
    /// <summary>
    /// Next returns ICopyable, so implementations can be chained one after another.
    /// </summary>
    ICopyable Next();
}
