using System;
using System.Buffers;
using System.Collections;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// Faults in 003's files in the build, each of which a plain run showed. The classes are
// internal and 003 names no friend test assembly (its internal ImageFormat would hide System.Drawing's in
// the other tests), so they are reached by reflection.
public class MendedFaultTests
{
    private static readonly Assembly Lib = typeof(GemBox.Spreadsheet.ExcelFile).Assembly;
    private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    private static Type TypeOf(string name) => Lib.GetType(name, true);
    private static object New(Type type, params object[] args) => Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null);
    private static object Call(object target, string name, params object[] args) => Invoke(target.GetType(), target, name, All | BindingFlags.InvokeMethod, args);
    private static object Call(Type type, string name, params object[] args) => Invoke(type, null, name, All | BindingFlags.InvokeMethod, args);
    private static object Get(object target, string name, params object[] index) => Invoke(target.GetType(), target, name, All | BindingFlags.GetProperty, index);
    private static void Set(object target, string name, params object[] indexAndValue) => Invoke(target.GetType(), target, name, All | BindingFlags.SetProperty, indexAndValue);

    private static object Invoke(Type type, object target, string name, BindingFlags flags, object[] args)
    {
        try { return type.InvokeMember(name, flags, null, target, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
    }

    // Only two corners were transformed, so a rotated box was a line.
    [Fact]
    public void RotatedBoundingBoxEnclosesAllFourCorners()
    {
        var type = TypeOf("BoundingBox");
        var rotated = Call(type, "Transform", New(type, 0f, 0f, 1f, 1f), Matrix3x2.CreateRotation((float)(Math.PI / 4)));
        Vector2 min = (Vector2)Call(rotated, "GetMin"), max = (Vector2)Call(rotated, "GetMax");
        Assert.Equal(-0.7071, min.X, 3);
        Assert.Equal(0.7071, max.X, 3);
        Assert.Equal(1.4142, max.Y, 3);
    }

    // Growing with kept contents and cloning counted bytes, so an int array kept a quarter of its elements.
    [Fact]
    public void ResizeableArrayOfIntsKeepsEveryElement()
    {
        var type = TypeOf("GemBox.Drawing.Imaging.ResizeableArray`1").MakeGenericType(typeof(int));
        var array = type.GetMethod("Create", new[] { typeof(int), typeof(ArrayPool<int>) }).Invoke(null, new object[] { 4, ArrayPool<int>.Create() });
        var segment = (ArraySegment<int>)Get(array, "Value");
        for (int i = 0; i < 4; i++)
            segment.Array[segment.Offset + i] = i + 1;
        Assert.Equal(new[] { 1, 2, 3, 4 }, ((ArraySegment<int>)Get(Call(array, "Clone", new object[] { null }), "Value")).ToArray());
        Call(array, "Resize", 5000, true);
        Assert.Equal(new[] { 1, 2, 3, 4 }, ((ArraySegment<int>)Get(array, "Value")).Take(4).ToArray());
    }

    // A file stream read partway came back shifted, its tail zeros.
    [Fact]
    public void ReadAllReadsASeekableStreamFromTheStart()
    {
        var path = Path.GetTempFileName();
        var data = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(path, data);
        using (var stream = File.OpenRead(path))
        {
            stream.Read(new byte[4], 0, 4);
            var all = (MemoryStream)TypeOf("External.IO.StreamUtilities").GetMethod("ReadAll", new[] { typeof(Stream) }).Invoke(null, new object[] { stream });
            Assert.Equal(data, all.ToArray());
        }
        File.Delete(path);
    }

    // Raising the minimum's own cell kept the old minimum in the cache.
    [Fact]
    public void DistanceMatrixMinimumFollowsARaisedMinimum()
    {
        var matrix = New(TypeOf("External.Fixed.StructureRecognition.DistanceMatrix"), 3);
        Set(matrix, "Item", 0, 1, 1.0);
        Set(matrix, "Item", 0, 2, 5.0);
        Set(matrix, "Item", 1, 2, 7.0);
        Assert.Equal(1.0, Get(matrix, "MinValue"));
        Set(matrix, "Item", 1, 0, 10.0);
        Assert.Equal(5.0, Get(matrix, "MinValue"));
        Assert.Equal(0, Get(matrix, "MinRow"));
        Assert.Equal(2, Get(matrix, "MinColumn"));
    }

    // A frozen state, its hash cached, still took changes.
    [Fact]
    public void FrozenDrawingStateRefusesChanges()
    {
        var state = New(TypeOf("External.Fixed.Content.DrawingState"));
        Set(state, "Transform", TypeOf("External.Fixed.Content.Matrix").GetField("Identity").GetValue(null));
        Call(state, "Freeze");
        int hash = state.GetHashCode();
        Assert.Throws<InvalidOperationException>(() => Set(state, "LineWidth", 2.0));
        Assert.Equal(0.0, Get(state, "LineWidth"));
        Assert.Equal(hash, state.GetHashCode());
    }

    // A slice at an offset came back as long as the whole array, padded with zeros.
    [Fact]
    public void AesDecryptsASliceToItsOwnLength()
    {
        var aes = TypeOf("External.Encryption.AES");
        var key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
        var plain = Enumerable.Range(100, 32).Select(i => (byte)i).ToArray();
        var cipher = (byte[])Call(New(aes), "AESEncrypt", plain, key);
        var package = new byte[8].Concat(cipher).ToArray();
        Assert.Equal(plain, Call(New(aes), "AESDecrypt", package, 8, cipher.Length, key));
    }

    // A name scoped to a removed sheet was written with a localSheetId past the last sheet.
    [Fact]
    public void NameOfARemovedSheetIsNotWritten()
    {
        GemBox.Spreadsheet.Tests.Free.Use();
        var file = new GemBox.Spreadsheet.ExcelFile();
        file.Worksheets.Add("Kept");
        file.Worksheets.Add("Removed");
        file.DefinedNames.AddDefinedName("Total", "Removed!$A$1+1", 1);
        file.Worksheets.Remove(1);
        var stream = new MemoryStream();
        file.Save(stream, GemBox.Spreadsheet.SaveOptions.XlsxDefault);
        stream.Position = 0;
        Assert.Equal(0, GemBox.Spreadsheet.ExcelFile.Load(stream, GemBox.Spreadsheet.LoadOptions.XlsxDefault).DefinedNames.Count);
    }

    // A second dynamic array formula added a duplicate XLDAPR entry and pointed at the first one's block.
    [Fact]
    public void DynamicArrayFormulaPointsAtItsOwnBlock()
    {
        var metadata = New(TypeOf("GemBox.Spreadsheet.OpenXml.Metadata.Metadata"));
        int first = (int)Call(metadata, "GetOrAddDynamicArrayFormula");
        Set(Call(metadata, "GetDynamicArrayProperties", first + 1), "Dynamic", false);
        int second = (int)Call(metadata, "GetOrAddDynamicArrayFormula");
        Assert.Equal(first + 1, second);
        Assert.True((bool)Get(Call(metadata, "GetDynamicArrayProperties", second + 1), "Dynamic"));
        Assert.Single((IEnumerable)Get(metadata, "FutureMetadata"));
    }

    // Error codes were paired with the wrong labels, so a #DIV/0! cell was read as #VALUE!.
    [Fact]
    public void ErrorCodesGiveTheirStandardLabels()
    {
        var type = TypeOf("TagKind");
        Assert.Equal("#NULL!", Call(Call(type, "FromCode", (byte)0x00), "GetLabel"));
        Assert.Equal("#DIV/0!", Call(Call(type, "FromCode", (byte)0x07), "GetLabel"));
        Assert.Equal("#N/A", Call(Call(type, "FromCode", (byte)0x2A), "GetLabel"));
    }

    private sealed class ChunkedFileStream : FileStream
    {
        public ChunkedFileStream(string path) : base(path, FileMode.Open, FileAccess.Read) { }
        public override int Read(byte[] array, int offset, int count) => base.Read(array, offset, Math.Min(count, 7));
    }

    // A stream that hands out its data in chunks came back with only the first chunk, the rest zeros.
    [Fact]
    public void ToArrayReadsAChunkedStreamWhole()
    {
        var path = Path.GetTempFileName();
        var data = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(path, data);
        using (var stream = new ChunkedFileStream(path))
            Assert.Equal(data, Call(TypeOf("GemBox.StreamHelper"), "ToArray", stream));
        File.Delete(path);
    }

    private static byte[] Sha512(params byte[][] parts)
    {
        using (var sha = SHA512.Create()) return sha.ComputeHash(parts.SelectMany(part => part).ToArray());
    }

    private static byte[] Fit(byte[] bytes, int length, byte fill)
    {
        var result = Enumerable.Repeat(fill, length).ToArray();
        Array.Copy(bytes, result, Math.Min(length, bytes.Length));
        return result;
    }

    private static byte[] AesCbc(byte[] key, byte[] iv, byte[] data)
    {
        using (var aes = Aes.Create())
        {
            aes.Padding = PaddingMode.Zeros;
            using (var encryptor = aes.CreateEncryptor(key, iv)) return encryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }

    // Builds an agile-encrypted package as the format lays it out: AES-128, SHA-512, one spin.
    private static void AgileEncrypt(byte[] plain, string password, out byte[] info, out byte[] package)
    {
        var random = new Random(7);
        Func<int, byte[]> bytes = n => { var b = new byte[n]; random.NextBytes(b); return b; };
        byte[] salt = bytes(16), keyDataSalt = bytes(16), secretKey = bytes(16), verifier = bytes(16), hmacKey = bytes(64);
        Func<byte[], byte[]> passwordKey = blockKey => Fit(Sha512(Sha512(BitConverter.GetBytes(0), Sha512(salt, Encoding.Unicode.GetBytes(password))), blockKey), 16, 0x36);
        package = BitConverter.GetBytes((long)plain.Length).Concat(AesCbc(secretKey, Fit(Sha512(keyDataSalt, BitConverter.GetBytes(0)), 16, 0x36), plain)).ToArray();
        byte[] hmacValue;
        using (var hmac = new HMACSHA512(hmacKey)) hmacValue = hmac.ComputeHash(package);
        Func<byte[], string> base64 = Convert.ToBase64String;
        var xml = "<encryption xmlns='http://schemas.microsoft.com/office/2006/encryption' xmlns:p='http://schemas.microsoft.com/office/2006/keyEncryptor/password'>"
            + $"<keyData saltSize='16' blockSize='16' keyBits='128' hashSize='64' cipherAlgorithm='AES' cipherChaining='ChainingModeCBC' hashAlgorithm='SHA512' saltValue='{base64(keyDataSalt)}'/>"
            + $"<dataIntegrity encryptedHmacKey='{base64(AesCbc(secretKey, Fit(Sha512(keyDataSalt, new byte[] { 0x5f, 0xb2, 0xad, 0x01, 0x0c, 0xb9, 0xe1, 0xf6 }), 16, 0), hmacKey))}'"
            + $" encryptedHmacValue='{base64(AesCbc(secretKey, Fit(Sha512(keyDataSalt, new byte[] { 0xa0, 0x67, 0x7f, 0x02, 0xb2, 0x2c, 0x84, 0x33 }), 16, 0), hmacValue))}'/>"
            + "<keyEncryptors><keyEncryptor uri='http://schemas.microsoft.com/office/2006/keyEncryptor/password'>"
            + $"<p:encryptedKey spinCount='1' saltSize='16' blockSize='16' keyBits='128' hashSize='64' cipherAlgorithm='AES' cipherChaining='ChainingModeCBC' hashAlgorithm='SHA512' saltValue='{base64(salt)}'"
            + $" encryptedVerifierHashInput='{base64(AesCbc(passwordKey(new byte[] { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 }), salt, verifier))}'"
            + $" encryptedVerifierHashValue='{base64(AesCbc(passwordKey(new byte[] { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e }), salt, Sha512(verifier)))}'"
            + $" encryptedKeyValue='{base64(AesCbc(passwordKey(new byte[] { 0x14, 0x6e, 0x0b, 0xe7, 0xab, 0xac, 0xd0, 0xd6 }), salt, secretKey))}'/>"
            + "</keyEncryptor></keyEncryptors></encryption>";
        info = new byte[] { 4, 0, 4, 0, 0x40, 0, 0, 0 }.Concat(Encoding.UTF8.GetBytes(xml)).ToArray();
    }

    // The key encryptor was looked for one element too deep (real files failed on a null node), and
    // the integrity code was computed with an unset key and never compared, so an altered package
    // decrypted as if whole.
    [Fact]
    public void AgileDecryptionReadsThePackageAndChecksItsIntegrityCode()
    {
        var plain = Encoding.ASCII.GetBytes("PK a package of some thirty bytes");
        AgileEncrypt(plain, "secret", out var info, out var package);
        var type = TypeOf("External.Encryption.OpenXmlAgileEncryption");
        Assert.Equal(plain, Call(New(type), "DecryptAgileOnly", "secret", info, package));
        Assert.Throws<InvalidDataException>(() => Call(New(type), "DecryptAgileOnly", "wrong", info, package));
        package[package.Length - 1] ^= 1;
        Assert.Throws<InvalidDataException>(() => Call(New(type), "DecryptAgileOnly", "secret", info, package));
    }
}
