/*
 * Holds a format and a font, each with its own getter and setter.
 */
using System.Runtime.CompilerServices;

internal interface IStyleHolder
{
    IEvaluator GetFormat();

    void SetFormat(IEvaluator format);

    AttachmentScope GetFont();

    void SetFont(AttachmentScope font);
}
