/// <summary>
/// Cursor-style contract over an indexed sequence and a pixel grid. It reports the sequence length,
/// the current and cursor indices, the script and language, and flags per index. It steps and
/// searches forwards or backwards between index bounds, measures ranges in either direction, and
/// fetches a QuadNode at an x, y point.
/// </summary>
internal interface IPixelOperations
{
    int GetSequenceLength();

    int GetTablesUsedFlags();

    int GetCurrentIndex();

    int GetCursorIndex();

    int GetScript();

    int GetLanguage();

    /// <summary>
    /// Forward and backward steps come in pairs here, as do FindNext/FindPrevious and
    /// Measure/MeasureBackward.
    /// </summary>
    int GetNextIndex(
        int index
    );

    int GetPreviousIndex(
        int index
    );

    int QueryTables(
        int tables
    );

    int QueryTableFlags(
        int tables
    );

    int GetPositionFlags(
        int index
    );

    int GetDefinitionFlags(
        int index
    );

    int FindNext(
        int start,
        int limit,
        int flags
    );

    int FindPrevious(
        int start,
        int limit,
        int flags
    );

    int GetRangeStart(
        int start,
        int end
    );

    int GetRangeEnd(
        int start,
        int end
    );

    void SetRange(
        int start,
        int end
    );

    void Clear();

    IntPoint NextPoint(
        IntPoint point
    );

    int Measure(
        int start,
        int end
    );

    int MeasureBackward(
        int start,
        int end
    );

    int GetStart(
        int index
    );

    int GetEnd(
        int index
    );

    IntPoint GetCurrent(
        IntPoint point
    );

    int GetCurrent();

    QuadNode GetPixel(
        int x,
        int y
    );
}
