/*
 * Mutable holder for a boolean flag, a signed byte tag and an unsigned code, each read and written
 * through its own get/set pair with no checks.
 */
using System;

internal sealed class FormatFlags
{
	private Boolean flag;
	private SByte tag;
	private UInt32 code;
	public FormatFlags()
	{
	}
	
	public Boolean GetFlag()
	{
		return this.flag;
	}
	
	public void SetFlag(Boolean value)
	{
		this.flag = value;
	}
	
	public SByte GetTag()
	{
		return this.tag;
	}
	
	public void SetTag(SByte value)
	{
		this.tag = value;
	}
	
	public UInt32 GetCode()
	{
		return this.code;
	}
	
	public void SetCode(UInt32 value)
	{
		this.code = value;
	}
}
