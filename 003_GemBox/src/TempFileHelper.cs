/*
 * Builds names of the form prefix + random non-negative int + suffix inside a subdirectory of the
 * system temp path. The directory is created on first use and its full path cached in a static
 * field.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

internal sealed class TempFileHelper {
    private static string tempDirectory;
    public static FileInfo CreateTempFile(string prefix, string suffix) {
        if (tempDirectory == null) {
            tempDirectory = Directory.CreateDirectory(Path.GetTempPath() + StringTable.GetLabel(-535806942)).FullName;
        }
        string path = Path.Combine(tempDirectory, prefix + NextRandomNumber().ToString() + suffix);
        // On a name clash the method calls itself for a fresh number and uses that path; the
        // returned file exists, empty and closed.
        if (File.Exists(path)) {
            path = CreateTempFile(prefix, suffix).FullName;
        }
        File.Create(path).Close();
        return new FileInfo(path);
    }
    public static string GenerateTempName(string prefix, string suffix) {
        if (tempDirectory == null) {
            tempDirectory = Directory.CreateDirectory(Path.GetTempPath() + StringTable.GetLabel(-535806942)).FullName;
        }
        Thread.Sleep(10);
        // Only a file name is returned, not a full path, and no file is created.
        return prefix + NextRandomNumber().ToString() + suffix;
    }
    private static int NextRandomNumber() {
        byte[] bytes = new byte[4];
        using (RandomNumberGenerator generator = RandomNumberGenerator.Create()) {
            generator.GetBytes(bytes);
        }
        // Masking the sign bit keeps the number in 0..int.MaxValue.
        return BitConverter.ToInt32(bytes, 0) & int.MaxValue;
    }
}
