using System.Linq;
using Xunit;

namespace Contracts.Tests
{
    public class IOTests
    {
        [Fact]
        public void LongPathFileAndDirectoryWorkInTheTempFolder()
        {
            string root = IO.Path.Combine(TempPathHelper.Instance.TempPath, "io", new string('d', 120), new string('e', 120));
            string file = IO.Path.Combine(root, "a.txt");
            using (var s = IO.File.Create(file))
                s.Write(new byte[] { 1, 2, 3 }, 0, 3);
            IO.File.AppendAllText(IO.Path.Combine(root, "b.txt"), "x");
            IO.File.Move(IO.Path.Combine(root, "b.txt"), IO.Path.Combine(root, "c.txt"));

            Assert.True(file.Length > 260);
            Assert.Equal(new byte[] { 1, 2, 3 }, IO.File.ReadAllBytes(file));
            using (IO.File.Open(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
                Assert.ThrowsAny<System.Exception>(() => IO.File.Open(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read));
            using (IO.File.Open(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None)) { }
            Assert.Equal(new[] { "a.txt", "c.txt" }, IO.Directory.GetFiles(root, "*.txt").Select(IO.Path.GetFileName).OrderBy(n => n));
            IO.Directory.Delete(IO.Path.Combine(TempPathHelper.Instance.TempPath, "io"), true);
            Assert.False(IO.File.Exists(file));
        }
    }
}
