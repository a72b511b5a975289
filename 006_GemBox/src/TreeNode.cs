/*
 * A four-way tree node that starts as a leaf. Split gives it two BlockAccessorBase values and four
 * child nodes, each pointing back to it as parent. The overridden getters expose the parent, the
 * children and the first value through TreeNodeBase.
 */
using System;
using System.Runtime.CompilerServices;
using GemBox.Document;
internal sealed class TreeNode : TreeNodeBase
{
	private TreeNode parent;
	private TreeNode firstChild;
	private TreeNode secondChild;
	private TreeNode thirdChild;
	private TreeNode fourthChild;
	public BlockAccessorBase firstValue;
	public BlockAccessorBase secondValue;
	public int rank;
	public TreeNode()
	{
	}
	/// <summary>
	/// Passes all arguments straight to the TreeNodeBase constructor; the parameterless
	/// constructor, used for children, passes none.
	/// </summary>
	public TreeNode(int font, int fontSize, int startFontFace, int endFontFace, int numberingSeparatorXEnd, TreeValue[] fontInfos, TreeValue[] fontSizes) : base(font, fontSize, startFontFace, endFontFace, numberingSeparatorXEnd, fontInfos, fontSizes)
	{
	}
	[SpecialName]
	public override TreeNodeBase Parent()
	{
		return this.parent;
	}
	[SpecialName]
	public override TreeNodeBase FirstChild()
	{
		return this.firstChild;
	}
	[SpecialName]
	public override TreeNodeBase SecondChild()
	{
		return this.secondChild;
	}
	[SpecialName]
	public override TreeNodeBase ThirdChild()
	{
		return this.thirdChild;
	}
	[SpecialName]
	public override TreeNodeBase FourthChild()
	{
		return this.fourthChild;
	}
	[SpecialName]
	public override TreeValue FirstValue()
	{
		return this.firstValue;
	}
	[SpecialName]
	public override TreeValue FirstValueAlias()
	{
		return this.firstValue;
	}
	/// <summary>
	/// Splitting a node twice throws ArgumentException, and both values must be BlockAccessorBase
	/// or the casts throw. The four children are empty nodes whose parent is this node. OnSplit
	/// runs after those links are set, and the first child is returned.
	/// </summary>
	protected internal override TreeNodeBase Split(TreeValue first, TreeValue second)
	{
		bool alreadySplit = this.isSplit;
		if (alreadySplit)
		{
			throw new ArgumentException();
		}
		this.isSplit = true;
		this.firstValue = (BlockAccessorBase)first;
		this.secondValue = (BlockAccessorBase)second;
		this.firstChild = new TreeNode();
		this.thirdChild = new TreeNode();
		this.secondChild = new TreeNode();
		this.fourthChild = new TreeNode();
		this.firstChild.parent = this;
		this.secondChild.parent = this;
		this.thirdChild.parent = this;
		this.fourthChild.parent = this;
		this.OnSplit();
		return this.firstChild;
	}
}
