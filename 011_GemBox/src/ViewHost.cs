internal sealed partial class ViewHost : dtk, afn
{
    public ViewHost()
    {
        // The view model receives this host as owner, and then nii receives a new bax.
        viewModel = new azp(this);
        nii(new bax());
    }
}
