/// <summary>
/// Mapping contract that creates a context Handle and converts Cursor values.
/// </summary>
internal interface IMapping2
{
    Handle CreateContext();

    Cursor Convert(
        Cursor value
    );
}
