/// <summary>
/// Gives access to the owning PresentationDocument and to a master object collection.
/// </summary>
internal interface ISlideCollection
{
    GemBox.Presentation.PresentationDocument GetDocument();

    ISlideObjectCollection GetMaster();
}
