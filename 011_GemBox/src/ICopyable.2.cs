internal interface ICopyable
{
    /// <summary>
    /// Returns a copy of this object as ICopyable (named Clone, as every implementer declares it).
    /// </summary>
    ICopyable Clone();
}
