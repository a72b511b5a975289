/*
 * Holds a set of export settings as private fields behind paired getters and setters that store
 * and return values unchanged, with no validation, no cross-field rules and no required call
 * order. Unset fields keep the language defaults: null tag, payload and seed, false flags and zero
 * numbers.
 */
using System.Buffers;
using System.IO.Compression;
using System.Numerics;


internal sealed class ExportSettings3 : ExportOptionsBase
{
	public ExportSettings3()
	{
		
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public object GetTag()
	{
		
		return tag;
	}
	
	/// <summary>
	/// Stored as an object reference; value types passed here are boxed.
	/// </summary>
	public void SetTag(object value)
	{
		
		tag = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public byte[] GetPayload()
	{
		
		return payload;
	}
	
	/// <summary>
	/// The array reference is kept as given, so later changes to the caller's array show through
	/// GetPayload.
	/// </summary>
	public void SetPayload(byte[] value)
	{
		
		payload = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetEnabled()
	{
		
		return enabled;
	}
	
	public void SetEnabled(bool value)
	{
		
		enabled = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int GetPriority()
	{
		
		return priority;
	}
	
	public void SetPriority(int value)
	{
		
		priority = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public double GetX()
	{
		
		return x;
	}
	
	public void SetX(double value)
	{
		
		x = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public double GetY()
	{
		
		return y;
	}
	
	public void SetY(double value)
	{
		
		y = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetReversed()
	{
		
		return reversed;
	}
	
	public void SetReversed(bool value)
	{
		
		reversed = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool GetHidden()
	{
		
		return hidden;
	}
	
	public void SetHidden(bool value)
	{
		
		hidden = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int GetQuality()
	{
		
		return quality;
	}
	
	public void SetQuality(int value)
	{
		
		quality = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int GetDepth()
	{
		
		return depth;
	}
	
	public void SetDepth(int value)
	{
		
		depth = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int GetRepeat()
	{
		
		return repeat;
	}
	
	public void SetRepeat(int value)
	{
		
		repeat = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public int? GetSeed()
	{
		
		return seed;
	}
	
	/// <summary>
	/// Nullable, so null stays distinct from a seed of zero.
	/// </summary>
	public void SetSeed(int? value)
	{
		
		seed = value;
	}
	
	/// <summary>
	/// tag accepts any object and is never read by this class itself.
	/// </summary>
	private object tag;
	private byte[] payload;
	private bool enabled;
	private int priority;
	private double x;
	private double y;
	private bool reversed;
	private bool hidden;
	private int quality;
	private int depth;
	private int repeat;
	private int? seed;
}
