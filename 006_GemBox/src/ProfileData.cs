/*
 * Keeps raw profile bytes as curve-set data of kind Unknown. An array of any length is accepted,
 * including an empty one, and equality needs base equality plus matching bytes.
 */
using System;
using System.Diagnostics;

internal sealed class ProfileData : CurveSetBase, IEquatable<ProfileData> {
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly byte[] profileBytes;

  public ProfileData(byte[] bytes)
    : this(bytes, FixedDataKind.Unknown) {}

  public ProfileData(byte[] bytes, FixedDataKind kind)
    : base(CurveKind.Unknown, kind)
  {
    // A null array throws here. The array is not copied, so the caller must not change it
    // afterwards.
    this.profileBytes = bytes ?? throw new ArgumentNullException(ResourceStrings.GetString(-1865157475));
  }

  public byte[] ProfileBytes() => this.profileBytes;

  public override bool Equals(CurveSetBase other) => other is ProfileData profile && this.Equals(profile);

  public bool Equals(ProfileData other) => other != null && (this == other || base.Equals(other) && MemoryExtensions.SequenceEqual<byte>(MemoryExtensions.AsSpan<byte>(this.ProfileBytes()), (ReadOnlySpan<byte>) other.ProfileBytes()));

  public override bool Equals(object other) => other is ProfileData profile && this.Equals(profile);

  /// <summary>
  /// The hash uses the same identity and bytes that Equals compares, so equal instances hash alike.
  /// </summary>
  public override int GetHashCode() {
    var hash = new HashCode();
    hash.Add(this.GetIdentity());
    hash.AddBytes(this.ProfileBytes());
    return hash.ToHashCode();
  }
}
