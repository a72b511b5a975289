/// <summary>
/// Extends NumberFormatBase with fixed base arguments and adds a line terminator, by default '\n',
/// and a buffer size, by default 256; both setters accept any value.
/// </summary>
internal sealed class TextSettings:NumberFormatBase
{
    private	char    lineTerminator='\n';
    private	int     bufferSize=256;

    internal TextSettings():base(TextCharacters.arme,7,true,true,false,true,false,false){}

    internal char GetLineTerminator()
    {
        return lineTerminator;
    }

    internal void SetLineTerminator(char var0)
    {
        lineTerminator=var0;
    }

    internal int GetBufferSize()
    {
        return bufferSize;
    }

    internal void SetBufferSize(int var0)
    {
        bufferSize=var0;
    }
}
