/// <summary>
/// Abstract step whose subclasses supply Execute and Finish. The done flag can only be set to true,
/// through MarkDone, and subclasses read it with IsDone. The default CreateResult builds its value
/// from the target and the context.
/// </summary>
internal abstract class Step
{
	private bool done;

	public abstract void Execute(ifo context, coj target);

	public abstract void Finish();

	protected Step()
	{
	}

	protected bool IsDone()
	{
		return done;
	}

	private void SetDone(bool value)
	{
		done = value;
	}

	public void MarkDone()
	{
		SetDone(true);
	}

	protected virtual dje_z4N3HNAELGWXWWXTBG9N4SRJ9VH5F86ECTNXM83F9V5XVCZAN4WRAYVLJSWRA_ejd CreateResult(ifo context, coj target)
	{
		return dje_z4N3HNAELGWXWWXTBG9N4SRJ9VH5F86ECTNXM83F9V5XVCZAN4WRAYVLJSWRA_ejd.cvpk(target.__nb0fb1a4b33ff058034887452(), context.bszn());
	}
}
