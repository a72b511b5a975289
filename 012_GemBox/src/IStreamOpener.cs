/// <summary>
/// Opens embedded files by name; the Try variant returns a nullable Stream.
/// </summary>
internal interface IStreamOpener
{
    System.IO.Stream OpenStream(
        string embeddedFileName
    );

    System.IO.Stream? TryOpenStream(
        string embeddedFileName
    );
}
