internal sealed partial class ElementCollection : cir<cxl>
{
    internal ElementCollection(mu owner)
    {
        // Stores the owning container passed in; no null check is made.
        this.owner = owner;
    }
}
