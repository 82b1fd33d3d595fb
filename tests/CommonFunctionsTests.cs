/*
 * Exercises CommonLIB's CommonFunctions with xUnit facts: log and binary files written beside the
 * library assembly, folder creation and tree copying, path lookup, date text conversion, tolerant
 * value conversions, quoting, the power-of-two test and the processor id. File checks resolve
 * names against the folder of the CommonLIB assembly, which AppPath must equal. Several facts pass
 * Windows-style backslash paths and then look at the disk with forward slashes, so they expect
 * CommonFunctions to accept backslashes on a slash-separated file system.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using CommonLIB;
using Xunit;

namespace Tests
{
    public class CommonFunctionsTests
    {
        /// <summary>
        /// Folder of the CommonLIB assembly; logs, binary files and version lookups are all
        /// expected to resolve relative names against it.
        /// </summary>
        private static readonly string LibraryFolder = Path.GetDirectoryName(typeof(CommonFunctions).Assembly.Location);

        /// <summary>
        /// 临时目录，写成 Windows 调用者的反斜杠形式
        /// </summary>
        private static string NewBackslashFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call names a new folder
            // under the temp path; the folder itself is not created here.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Turns, for example, /tmp/3f2a… into \tmp\3f2a…, the form a Windows caller would
            // pass.
            return folder.Replace('/', '\\');
        }

        private static string LastLine(string fileName)
        {
            // Reads the whole file relative to the library folder; Last throws if the file has no
            // lines.
            return File.ReadAllLines(Path.Combine(LibraryFolder, fileName)).Last();
        }

        [Fact]
        public void LogsAppendDatedLinesBesideTheAssembly()
        {
            // Logs are appended across runs, so a fresh GUID in every message picks out the lines
            // written by this run.
            string mark = Guid.NewGuid().ToString();
            string today = DateTime.Now.ToString("yyyy-MM-dd");

            Assert.Equal(LibraryFolder, CommonFunctions.AppPath());
            Assert.Equal(Path.Combine(LibraryFolder, "a.txt"), CommonFunctions.GetAbsFileName("a.txt"));

            CommonFunctions.WriteLog("first " + mark);
            CommonFunctions.WriteLog("second " + mark);
            CommonFunctions.WriteLog("Custom.log", mark);
            CommonFunctions.WriteErrorLog(new InvalidOperationException(mark));
            CommonFunctions.WriteUnHandleErrorLog("crash " + mark);

            // Daily log names carry the full date, such as Log_20240102.txt, while the error logs
            // below carry only year and month, such as ErrorLog_202401.txt.
            string log = string.Format("Log_{0:yyyyMMdd}.txt", DateTime.Today);
            // The last line must be the second WriteLog call, so lines are appended in call order,
            // each stamped with date and time down to milliseconds.
            Assert.Matches("^" + today + @" \d\d:\d\d:\d\d\.\d{3} second " + mark + "$", LastLine(log));
            Assert.Contains("first " + mark, File.ReadAllText(Path.Combine(LibraryFolder, log)));
            // The two-argument WriteLog writes to the named file; only the message at the end of
            // the line is checked.
            Assert.EndsWith(" " + mark, LastLine("Custom.log"));
            string error = File.ReadAllText(CommonFunctions.GetAbsFileName(string.Format("ErrorLog_{0:yyyyMM}.txt", DateTime.Today)));
            // Not anchored, so the dated entry with the exception's type and message only has to
            // appear somewhere in the monthly error file; these stamps have no milliseconds.
            Assert.Matches(today + @" \d\d:\d\d:\d\d System.InvalidOperationException: " + mark, error);
            Assert.Matches("^" + today + @" \d\d:\d\d:\d\d crash " + mark + "$", LastLine(string.Format("UnhandleErrorLog_{0:yyyyMM}.txt", DateTime.Today)));
        }

        [Fact]
        public void CreateDirtoryMakesEachFolderOfABackslashPath()
        {
            string root = NewBackslashFolder();

            // The path ends in a file name; the test expects a and b to be created and no file, so
            // the last segment is treated as a file name.
            CommonFunctions.CreateDirtory(root + @"\a\b\file.txt");

            Assert.True(Directory.Exists(root.Replace('\\', '/') + "/a/b"));
            Assert.False(File.Exists(root.Replace('\\', '/') + "/a/b/file.txt"));
        }

        [Fact]
        public void CopyFileCopiesTheTree()
        {
            // Neither folder exists; the target is left for CopyFile to create.
            string source = NewBackslashFolder(), target = NewBackslashFolder();
            Directory.CreateDirectory(source + @"\sub");
            File.WriteAllText(source + @"\one.txt", "一");
            File.WriteAllText(source + @"\two.txt", "二");
            File.WriteAllText(source + @"\sub\three.txt", "三");

            CommonFunctions.CopyFile(source, target);

            string copy = target.Replace('\\', '/');
            // Sorted because Directory.GetFiles gives no fixed order; the copy must hold the two
            // files and the sub folder, nothing more.
            Assert.Equal(new[] { "one.txt", "two.txt" }, Directory.GetFiles(copy).Select(Path.GetFileName).OrderBy(n => n).ToArray());
            Assert.Equal(new[] { "sub" }, Directory.GetDirectories(copy).Select(Path.GetFileName).ToArray());
            Assert.Equal("一", File.ReadAllText(copy + "/one.txt"));
            Assert.Equal("二", File.ReadAllText(copy + "/two.txt"));
            Assert.Equal("三", File.ReadAllText(copy + "/sub/three.txt"));
        }

        [Fact]
        public void BinaryFileBesideTheProgramAndItsVersion()
        {
            // The text is written as its UTF-8 bytes to a name relative to the library folder and
            // read back the same way.
            CommonFunctions.WriteBinaryFile("二进制 text", "binary.bin");

            Assert.Equal(Encoding.UTF8.GetBytes("二进制 text"), File.ReadAllBytes(Path.Combine(LibraryFolder, "binary.bin")));
            Assert.Equal(Encoding.UTF8.GetBytes("二进制 text"), CommonFunctions.ReadBinaryFile("binary.bin"));
            // GetFileVersion is expected to give the file version attribute of a DLL in the
            // library folder, and empty text for a missing one.
            Assert.Equal(typeof(CommonFunctions).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version,
                CommonFunctions.GetFileVersion("CommonLIB.dll"));
            Assert.Equal("", CommonFunctions.GetFileVersion("missing.dll"));
        }

        [Fact]
        public void CurrentPathBranches()
        {
            // With false, drive-letter and UNC paths come back trimmed and unchanged, even though
            // no such files exist on the test machine.
            Assert.Equal(@"C:\data\a.bin", CommonFunctions.CurrentPath(@" C:\data\a.bin ", false));
            Assert.Equal(@"\\server\share\a.bin", CommonFunctions.CurrentPath(@"\\server\share\a.bin", false));
            // The one-argument form gives empty text for an unknown name and for null, and a
            // usable path for a file beside the library.
            Assert.Equal("", CommonFunctions.CurrentPath("missing.bin"));
            Assert.Equal("", CommonFunctions.CurrentPath(null));
            Assert.True(File.Exists(CommonFunctions.CurrentPath("CommonLIB.dll")));
        }

        [Fact]
        public void DateStrings()
        {
            // The text must match the pattern exactly; "2024-01-02" does not, so MinValue comes
            // back instead of an exception.
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), CommonFunctions.FormatStrToDateTime("yyyyMMdd HH:mm:ss", "20240102 03:04:05"));
            Assert.Equal(DateTime.MinValue, CommonFunctions.FormatStrToDateTime("yyyyMMdd HH:mm:ss", "2024-01-02"));
            // Three arguments re-format the text: "20240102" read as yyyyMMdd becomes
            // "02.01.2024", and text too short for the pattern gives "".
            Assert.Equal("02.01.2024", CommonFunctions.FormatStrToDateTime("yyyyMMdd", "dd.MM.yyyy", "20240102"));
            Assert.Equal("", CommonFunctions.FormatStrToDateTime("yyyyMMdd", "dd.MM.yyyy", "2024"));
            // Exactly fourteen digits are spread out as date and time; the eight-digit "20240102"
            // gives "".
            Assert.Equal("2024-01-02 03:04:05", CommonFunctions.TransDateTimeStr("20240102030405"));
            Assert.Equal("", CommonFunctions.TransDateTimeStr("20240102"));
        }

        [Fact]
        public void ConversionsTolerateDBNullNullAndBadText()
        {
            // Each converter turns DBNull, null and unparsable text into 0, MinValue or false
            // instead of throwing.
            Assert.Equal(12, CommonFunctions.ToInt("12"));
            Assert.Equal(0, CommonFunctions.ToInt(DBNull.Value));
            Assert.Equal(0, CommonFunctions.ToInt(null));
            Assert.Equal(0, CommonFunctions.ToInt("x"));
            Assert.Equal((byte)200, CommonFunctions.ToByte(200));
            // 300 does not fit a byte, and the result is 0, not a wrapped 44.
            Assert.Equal((byte)0, CommonFunctions.ToByte(300));
            Assert.Equal((byte)0, CommonFunctions.ToByte(null));
            Assert.Equal(new DateTime(2024, 1, 2), CommonFunctions.ToDateTime(new DateTime(2024, 1, 2)));
            Assert.Equal(DateTime.MinValue, CommonFunctions.ToDateTime(DBNull.Value));
            Assert.Equal(DateTime.MinValue, CommonFunctions.ToDateTime("x"));
            Assert.Equal(1.5, CommonFunctions.ToDouble(1.5m));
            Assert.Equal(0, CommonFunctions.ToDouble(DBNull.Value));
            Assert.Equal(0, CommonFunctions.ToDouble("x"));
            Assert.Equal(2.25m, CommonFunctions.ToDecimal(2.25));
            Assert.Equal(0m, CommonFunctions.ToDecimal(DBNull.Value));
            Assert.Equal(0m, CommonFunctions.ToDecimal("x"));
            // Non-zero numeric text counts as true and "True" is parsed by name; other text is
            // false.
            Assert.True(CommonFunctions.ToBoolean("2"));
            Assert.False(CommonFunctions.ToBoolean(0));
            Assert.True(CommonFunctions.ToBoolean("True"));
            Assert.False(CommonFunctions.ToBoolean("x"));
            Assert.False(CommonFunctions.ToBoolean(DBNull.Value));
        }

        [Fact]
        public void QuotedStrDoublesTheQuoteInside()
        {
            // The value is wrapped in the quote character and each quote inside is doubled, so
            // it's becomes 'it''s'; blank text gives just the empty pair.
            Assert.Equal("'it''s'", CommonFunctions.QuotedStr("it's"));
            Assert.Equal("''", CommonFunctions.QuotedStr(" "));
            Assert.Equal("\"a\"\"b\"", CommonFunctions.QuotedStr("a\"b", '"'));
        }

        [Fact]
        public void Is2Pow()
        {
            // 1 is 2 to the power 0 and counts; 0 does not, nor does 12, which is 8 + 4.
            Assert.True(CommonFunctions.Is2Pow(1));
            Assert.True(CommonFunctions.Is2Pow(1024));
            Assert.False(CommonFunctions.Is2Pow(0));
            Assert.False(CommonFunctions.Is2Pow(12));
        }

        [Fact]
        public void GetCPUIDGivesSixteenHexDigits()
        {
            string cpu;

            // Success comes back as the return value and the id through the out parameter,
            // expected as sixteen uppercase hex digits such as 0000000000069E0A.
            Assert.True(CommonFunctions.GetCPUID(out cpu));
            Assert.Matches("^[0-9A-F]{16}$", cpu);
        }
    }
}
