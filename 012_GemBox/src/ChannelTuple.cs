/*
 * Immutable four-byte value with value equality. The ==, != and Equals members all delegate to
 * IsEqualTo, which compares all four channels. GetHashCode combines the same four bytes, so equal
 * tuples always hash equally. Equals returns false for null or any other type.
 */
using System;

internal readonly struct ChannelTuple
{
    private readonly byte channelOne, channelTwo, channelThree, channelFour;

    internal ChannelTuple(byte first, byte second, byte third, byte fourth) {
        this.channelOne = first;
        this.channelTwo = second;
        this.channelThree = third;
        this.channelFour = fourth;
    }
    
    public byte GetChannelOne() => this.channelOne;

    public byte GetChannelTwo() => this.channelTwo;

    public byte GetChannelThree() => this.channelThree;

    public byte GetChannelFour() => this.channelFour;

    public static bool operator ==(ChannelTuple x, ChannelTuple y) => x.IsEqualTo(y);

    public static bool operator !=(ChannelTuple x, ChannelTuple y) => !x.IsEqualTo(y);

    public override bool Equals(object? obj) => obj is ChannelTuple argb && IsEqualTo(argb);

    public bool IsEqualTo(ChannelTuple other) => other.GetChannelThree() == this.GetChannelThree() && other.GetChannelTwo() == this.GetChannelTwo() && 
        other.GetChannelOne() == this.GetChannelOne() && other.GetChannelFour() == this.GetChannelFour();

    /// <summary>
    /// Uses the same channel order as IsEqualTo; keep the two in step when adding a field.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(this.GetChannelThree(), this.GetChannelTwo(), this.GetChannelOne(), this.GetChannelFour());
}
