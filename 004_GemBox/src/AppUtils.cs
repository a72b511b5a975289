/*
 * Declares the two Chrome modes and a cursor contract: sources hand out cursors that step with
 * MoveNext, and typed cursors add Release.
 */
#nullable disable annotations

internal enum ChromeMode
{
    CDP,
    CLI
}

internal interface ICursor
{
    bool MoveNext();

    object GetCurrent();

    void Reset();
}

internal interface IReleasable
{
    void Release();
}

internal interface ITypedCursor<T> : ICursor, IReleasable
{
    new T GetCurrent();
}

internal interface ICursorSource
{
    ICursor GetCursor();
}

internal interface ITypedCursorSource<T> : ICursorSource
{
    ITypedCursor<T> GetEnumerator();
}
