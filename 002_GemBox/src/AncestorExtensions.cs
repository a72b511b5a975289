/// <summary>
/// Climbs through container owners to the nearest PageSection, or returns null if there is none.
/// </summary>
static class AncestorExtensions
{
    public static PageSection FindFivAncestor(this Component a)
    {
        while (!(a is PageSection) && a != null)
            a = a.GetContainer()?.GetOwner();

        return a as PageSection;
    }
}
