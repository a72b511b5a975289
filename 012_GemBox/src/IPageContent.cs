/// <summary>
/// Declares access to settings, optional page metrics and a footer.
/// </summary>
internal interface IPageContent
{
    ParticleSettings GetSettings();
    PageLayout? GetMetrics();
    IMetadata GetFooter();
}
