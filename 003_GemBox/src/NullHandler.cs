using System;

internal class NullHandler
{
    #region Constructors
    public NullHandler()
    {
    }
    #endregion
    #region Fields
    public static readonly NullHandler Instance = new NullHandler();
    #endregion
    #region Methods
    #region Public virtual
    /// <summary>
    /// The base handler never reports a null value and never resolves; TryWrite always throws
    /// unless a subclass overrides it.
    /// </summary>
    public virtual bool IsNullValue() => false;
    public virtual bool TryResolve(int value, out int result)
    {
        result = default(int);
        return false;
    }
    public virtual bool TryWrite(int value, out int result) => throw new System.NotSupportedException();
    #endregion
    #endregion
}
