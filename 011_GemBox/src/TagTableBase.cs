/// <summary>
/// Abstract base that passes the IInterpolator to its base class and stores it in Inner. Width,
/// Height and CreateSegment forward to Inner, and subclasses supply DrawNode and DrawNodeCached.
/// GetTables returns the shared static two-row string array itself, so a caller that changes it
/// changes it for every user.
/// </summary>
internal abstract class TagTableBase : ebi, IRenderTarget, IRenderSurface, IGraphicsContext2
{
	private static readonly string[][] tables = new string[2][]
	{
		new string[4]
		{
			StringTable.bvwc(-1060655657),
			StringTable.bvwc(-1060758181),
			StringTable.bvwc(-1060652219),
			StringTable.bvwc(-1060763994)
		},
		new string[4]
		{
			StringTable.bvwc(-1060655651),
			StringTable.bvwc(-1060758181),
			StringTable.bvwc(-1060651815),
			StringTable.bvwc(-1060763994)
		}
	};

	protected internal IInterpolator Inner;

	public virtual int Width
	{
		get
		{
			return Inner.Width;
		}
	}

	public virtual int Height
	{
		get
		{
			return Inner.Height;
		}
	}

	public TagTableBase(IInterpolator a)
		: base(a)
	{
		Inner = a;
	}

	public static string[][] GetTables()
	{
		return tables;
	}

	public override InterpolationMode CreateSegment(int a, int b)
	{
		return Inner.CreateSegment(a, b);
	}

	public abstract ContentNode DrawNode(int a, int b, int c, InterpolationMode d, ContentNode e);

	public abstract ContentNode DrawNodeCached(int a, int b, int c, InterpolationMode d, ContentNode e);
}
