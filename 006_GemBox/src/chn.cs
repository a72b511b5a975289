internal sealed partial class chn: bhf
{
    public int zcp() { return zcm; }
    public void zcp(int value) { zcm = value; }
    public string zcq() { return zcn; }
    /// <summary>
    /// This string overload of zcp stores the value that zcq later returns.
    /// </summary>
    public void zcp(string value) { zcn = value; }
	public string zcr() { return zco; }
	internal chn(string name) { zco = name; }

	/// <summary>
	/// Ignores all inputs; sets g to the stored int and returns the stored string.
	/// </summary>
	protected override string __nbf6b3d095698523eca845b90(bool a, ebm b, ggg c, ref fzj d, ref string e, ref string f, ref int g)
	{
		g = zcp();
		return zcq();
	}
}
