/*
 * A PDF exception that keeps an error source chain and a named error reference. The reference's
 * name becomes the message, its display name serves as HelpLink, and setting HelpLink always
 * throws NotSupportedException.
 */
using GemBox.Pdf;
using System;

internal sealed class WrappedPdfException : PdfException
{
    private readonly TypedValueChain errorSource;
    private readonly NamedReference errorDetails;

    public WrappedPdfException(TypedValueChain errorSource, NamedReference errorDetails) : base(errorDetails.GetName(), null)
    {
        this.errorSource = errorSource;
        this.errorDetails = errorDetails;
    }

    public TypedValueChain GetErrorSource()
    {
        return this.errorSource;
    }

    public NamedReference GetErrorDetails()
    {
        return this.errorDetails;
    }

    public override string HelpLink
    {
        get => this.GetErrorDetails().GetDisplayName();
        set => throw new NotSupportedException();
    }
}
