/// <summary>
/// Registers two handlers for the empty document format, then a PNM format detector, through the
/// context.
/// </summary>
internal sealed class ServiceRegistrationModule : ServiceRegistrarBase
{
    public void RegisterServices(RenderContext2 context)
    {
        context.bgww().admx(EmptyDocumentFormat.GetInstance(), new crx());
        context.bgww().admy(EmptyDocumentFormat.GetInstance(), new jju());
        context.bgww().adna(new PnmFormatDetector());
    }
}
