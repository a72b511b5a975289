
internal interface IDataBlock
{
    uint GetSize();

    void SetHeader(DrawingContext context);

    void WriteTo(System.IO.Stream stream);
}
