/*
 * Abstract base for document decryptors: it holds the salt, verifier and checksum as private
 * copies, plus a secret key and a document reference that are stored as given. Subclasses must
 * supply OpenStream(DirectoryNode), VerifyPassword and GetDataSize. DecryptStream, SetKeySize and
 * ProcessBlock throw EncryptionException unless overridden. The other OpenStream overloads first
 * reduce their argument to a DirectoryNode, and the key-size helpers read the document's summary
 * info, so SetDocument must be called before them.
 */
using System.IO;
using System.Runtime.CompilerServices;
using External.NPOI.POIFS.FileSystem;

internal abstract class DocumentEncryptor {
	protected ObjectRecord2 document;
	
	private IBinaryPayload secretKey;
	private byte[] salt;
	private byte[] verifier;
	private byte[] checksum;
	
	public static readonly string DefaultEntryName = StringTable.GetLabel(-535742559);
	public static readonly string AlternateEntryName = StringTable.GetLabel(-535715307);

	public virtual System.IO.Stream DecryptStream(System.IO.Stream parent, int elementOffset, int elementCount) {
		throw new EncryptionException(StringTable.GetLabel(-535711146));
	}
	
	public abstract System.IO.Stream OpenStream(DirectoryNode root);
	
	public abstract bool VerifyPassword(string password);
	
	public virtual void SetKeySize(int keySize) {
		throw new EncryptionException(StringTable.GetLabel(-535710319));
	}
	
	public virtual CipherBlock ProcessBlock(CipherBlock block, int index) {
		throw new EncryptionException(StringTable.GetLabel(-535710242));
	}
	
	public abstract long GetDataSize();
	
	/// <summary>
	/// Turns a null result from GetCompObj into an EncryptionException, so callers never receive a
	/// null encryptor.
	/// </summary>
	public static DocumentEncryptor GetEncryptor(ObjectRecord2 parent) {
		var reader = parent.GetCompObj();
		
		if (reader == null)
			throw new EncryptionException(StringTable.GetLabel(-535710234));
		
		return reader;
	}

	public System.IO.Stream OpenStream(DocumentStream2 dentry) {
		return OpenStream(dentry.mzv());
	}
	
	public System.IO.Stream OpenStream(POIFSFileSystem fs) {
		return OpenStream(fs.cner());
	}

	public byte[] GetSalt() {
		return salt;
	}
	
	/// <summary>
	/// Cloning means later edits to the caller's array do not change the stored salt; null stays
	/// null. The getters, however, return the stored array itself.
	/// </summary>
	protected void SetSalt(byte[] bytes) {
		salt = (byte[]) bytes?.Clone();
	}
	
	public IBinaryPayload GetSecretKey() {
		return secretKey;
	}
	
	protected void SetSecretKey(IBinaryPayload key) {
		this.secretKey = key;
	}

	public byte[] GetVerifier() {
		return verifier;
	}
	
	public void SetVerifier(byte[] value) {
		verifier = (byte[]) value?.Clone();
	}

	public byte[] GetChecksum() {
		return checksum;
	}
	
	public void SetChecksum(byte[] value) {
		checksum = (byte[]) value?.Clone();
	}
	
	protected int GetKeyBits() {
		return document.GetSummaryInfo().bgqt();
	}

	/// <summary>
	/// This reads a different summary-info member than GetKeyBits and divides with integer
	/// arithmetic, so 128 bits gives 16 bytes and 129 bits also gives 16.
	/// </summary>
	protected int GetKeyByteLength() {
		var encryptionHeader = document.GetSummaryInfo();
		int keyBits = encryptionHeader.__n43c9395c5c2e016b83c9025f();
		return keyBits / 8;
	}

	public ObjectRecord2 GetDocument() {
		return document;
	}

	public void SetDocument(ObjectRecord2 value) {
		this.document = value;
	}
}
