/// <summary>
/// Holds a name and five fixed-size byte blocks of 16, 4, 8, 8 and 4 bytes. The blocks are read and
/// written through BinaryDocumentReader helpers, and each getter passes the same size as its
/// setter.
/// </summary>
internal class StorageItem2 {
  private string profileName;
  private byte[] profileId;
  private byte[] signature;
  private byte[] createdStamp;
  private byte[] modifiedStamp;
  private byte[] platformTag;

  /// <summary>
  /// The constructor stores the name without the checks that SetProfileName applies.
  /// </summary>
  internal StorageItem2(string name) => this.profileName = name;

  public string ProfileName() => this.profileName;

  public void SetProfileName(string name)
  {
    // A null or empty name throws CompoundFileException.
    if (name == null || name.Length == 0)
      throw new CompoundFileException(ResourceStrings.GetString(-1865302702));
    // Names longer than 31 characters are rejected, so 31 is the longest accepted; for example, a
    // 32-character name throws.
    if (name.Length > 31)
      throw new CompoundFileException(ResourceStrings.GetString(-1865302617));
    this.profileName = name;
  }

  internal byte[] ProfileId() => BinaryDocumentReader.GetOrCreate(this.profileId, 16);

  internal void SetProfileId(byte[] value) => BinaryDocumentReader.AssignBlock(value, 16, ref this.profileId);

  internal byte[] Signature() => BinaryDocumentReader.GetOrCreate(this.signature, 4);

  internal void SetSignature(byte[] value) => BinaryDocumentReader.AssignBlock(value, 4, ref this.signature);

  internal byte[] CreatedStamp() => BinaryDocumentReader.GetOrCreate(this.createdStamp, 8);

  internal void SetCreatedStamp(byte[] value) => BinaryDocumentReader.AssignBlock(value, 8, ref this.createdStamp);

  internal byte[] ModifiedStamp() => BinaryDocumentReader.GetOrCreate(this.modifiedStamp, 8);

  internal void SetModifiedStamp(byte[] value) => BinaryDocumentReader.AssignBlock(value, 8, ref this.modifiedStamp);

  internal byte[] PlatformTag() => BinaryDocumentReader.GetOrCreate(this.platformTag, 4);

  internal void SetPlatformTag(byte[] value) => BinaryDocumentReader.AssignBlock(value, 4, ref this.platformTag);
}
