/*
 * Abstract base whose subclasses open a Stream for a given ExpressionBase.
 */
using System.IO;


internal abstract class ContentStreamOpener
{
    public abstract Stream OpenStream(ExpressionBase expression);

    protected ContentStreamOpener()
    {
    }
}
