internal sealed partial class ContainerWithHost : cxl, mu, afn
{
    public ContainerWithHost()
    {
        // The collection and the view model both receive this instance as owner.
        elements = new ElementCollection(this);
        viewModel = new azp(this);
    }
}
