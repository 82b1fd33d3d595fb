/*
 * Static helpers shared across the program: folder creation and recursive copying, append-only
 * text logs beside the assembly, date-string parsing, path resolution relative to the assembly
 * folder, raw file reads and writes, a WMI processor query, lenient type conversions and quote
 * doubling. The logging methods build their paths through GetAbsFileName and AppPath, while
 * WriteBinaryFile, ReadBinaryFile and GetFileVersion resolve names through CurrentPath. Many
 * helpers swallow failures and return a neutral value such as 0, an empty string, false or
 * DateTime.MinValue instead of throwing.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Management;

namespace CommonLIB
{
    public class CommonFunctions
    {

        /// <summary>
        /// Creates every folder on the path except the final segment, which is treated as a file
        /// name, and does nothing when a file already exists at path. For C:\a\b\f.txt the loop
        /// builds C:\, then C:\a\, then C:\a\b\. Only backslashes split the path, and a trailing
        /// backslash leaves an empty last segment, so every folder is created.
        /// </summary>
        public static void CreateDirtory(string path)
        {
            if (!File.Exists(path))
            {
                string[] array = path.Split('\\');
                string folder = string.Empty;

                for (int i = 0; i < array.Length - 1; i++)
                {
                    folder += array[i].Trim() + @"\";
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                }
            }
        }

        /// <summary>
        /// 拷贝文件夹
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="objPath"></param>
        public static void CopyFile(string sourcePath, string objPath)
        {
            // Copies the tree recursively: first the files at this level, overwriting any that
            // have the same name, then each subfolder into a same-named folder under objPath.
            // Files already in objPath that are not in sourcePath are left alone.
            if (!Directory.Exists(objPath))
            {
                Directory.CreateDirectory(objPath);
            }
            string[] file = Directory.GetFiles(sourcePath);
            for (int i = 0; i < file.Length; i++)
            {
                File.Copy(file[i], objPath + "\\" + Path.GetFileName(file[i]), true);
            }
            string[] dir = Directory.GetDirectories(sourcePath);
            for (int j = 0; j < dir.Length; j++)
            {
                CopyFile(dir[j], objPath + "\\" + Path.GetFileName(dir[j]));
            }
        }


        /// <summary>
        /// 写入出错日志
        /// </summary>
        /// <param name="ex"></param>
        public static void WriteErrorLog(Exception ex)
        {
            // Any failure, including a locked file or a null ex, is swallowed, so logging never
            // throws into the caller.
            try
            {
                // One file per month in the assembly folder. OpenOrCreate followed by the seek to
                // the end appends to an existing file instead of overwriting it.
                string fileName = GetAbsFileName(string.Format("ErrorLog_{0:yyyyMM}.txt", DateTime.Today));
                using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate))
                {
                    fs.Seek(0, SeekOrigin.End);
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, ex.ToString()));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 写入程序崩溃日志
        /// </summary>
        /// <param name="ex"></param>
        public static void WriteUnHandleErrorLog(object ex)
        {
            try
            {
                // Uses the same append pattern as WriteErrorLog but writes to a separate monthly
                // file. It takes object, so any value with a ToString can be logged.
                string fileName = GetAbsFileName(string.Format("UnhandleErrorLog_{0:yyyyMM}.txt", DateTime.Today));
                using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate))
                {
                    fs.Seek(0, SeekOrigin.End);
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, ex.ToString()));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="log"></param>
        public static void WriteLog(string log)
        {
            // The file name carries year, month and day, so these logs roll over daily, unlike the
            // monthly error logs.
            WriteLog(string.Format("Log_{0:yyyyMMdd}.txt", DateTime.Today), log);
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="fileName">文件名称</param>
        /// <param name="log">日志</param>
        public static void WriteLog(string fileName, string log)
        {
            try
            {
                // Path.Combine keeps a rooted fileName as it is; a relative one lands in the
                // assembly folder.
                string absFileName = GetAbsFileName(fileName);
                using (FileStream fs = new FileStream(absFileName, FileMode.OpenOrCreate))
                {
                    fs.Seek(0, SeekOrigin.End);
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        // Timestamps here carry milliseconds, which the error logs do not.
                        sw.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, log));
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 得到程序集所在的目录
        /// </summary>
        /// <returns></returns>
        public static String AppPath()
        {
            // This is the location of the assembly holding this code. When CommonLIB is a separate
            // DLL, it is that DLL's folder, which may differ from the executable's.
            return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// 根据文件相对路径，返回程序集目录下的绝对路径
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetAbsFileName(string fileName)
        {
            return Path.Combine(AppPath(), fileName);
        }


        /// <summary>
        ///  将固定格式的日期字符串转换成日期型
        ///  dateStrFormat : yyyyMMdd HH:mm:ss
        /// </summary>
        /// <param name="format">字符串的日期格式</param>
        /// <param name="dateStr">要转换的日期字符串</param>
        /// <returns>返回转换好的DateTime</returns>
        public static DateTime FormatStrToDateTime(string format, string dateStr)
        {
            try
            {
                // A null provider means the current culture's settings. Any parse failure,
                // including null or mismatching input, gives DateTime.MinValue, so callers detect
                // bad input by comparing with MinValue.
                return DateTime.ParseExact(dateStr, format, null);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }


        /// <summary>
        /// 将固定格式的日期字符串转换成另一格式的日期字符串
        /// </summary>
        /// <param name="oldformat">字符串的日期格式</param>
        /// <param name="newformat">转换后的日期格式</param>
        /// <param name="dateStr">要转换的日期字符串</param>
        /// <returns>转换好的日期字符串</returns>
        public static string FormatStrToDateTime(string oldformat, string newformat, string dateStr)
        {
            try
            {
                // Returns an empty string on any parse failure instead of throwing.
                return DateTime.ParseExact(dateStr, oldformat, null).ToString(newformat);
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// 将时间字符串yyyyMMddHHmmss转换成yyyy-MM-dd HH:mm:ss形式
        /// </summary>
        /// <param name="dateStr"></param>
        /// <returns></returns>
        public static string TransDateTimeStr(string dateStr)
        {
            // A 14-digit input holding year, month, day, hour, minute and second comes back as 19
            // characters with dashes, a space and colons. ParseExact needs an exact match, so
            // input of any other length gives an empty string.
            return FormatStrToDateTime("yyyyMMddHHmmss", "yyyy-MM-dd HH:mm:ss", dateStr);
        }

        /// <summary>
        /// 取程序的目录
        /// </summary>
        /// <param name="fileName">文件名，</param>
        /// <returns>相对于程序的绝对路径，文件不存在时返回空串</returns>
        public static string CurrentPath(string fileName) { return CurrentPath(fileName, true); }


        /// <summary>
        /// 取程序的目录
        /// </summary>
        /// <param name="CheckExists">是否检查文件是否存在</param>
        /// <param name="fileName">文件名，</param>
        /// <returns>相对于程序的绝对路径</returns>
        public static string CurrentPath(string fileName, bool CheckExists)
        {
            string S;

            // Only null or empty input returns early. A whitespace-only name is trimmed to empty
            // below and resolves to the assembly folder followed by a backslash.
            if (fileName == null || fileName == "") { return ""; }

            fileName = fileName.Trim();

            // A colon marks the name as already absolute, such as a drive path or a URI, and a
            // leading double backslash marks a network share path; both are used unchanged.
            if (fileName.IndexOf(':') != -1)
                S = fileName;
            else
            {
                if (fileName.StartsWith(@"\\"))
                {
                    S = fileName;
                }
                else
                    S = Path.GetDirectoryName(Assembly.Load(Assembly.GetExecutingAssembly().GetName()).GetName().CodeBase) + @"\" + fileName;
            }

            // CodeBase is a file: URI, so the folder built above starts with a file: prefix, as in
            // file:\C:\app\cfg.xml, and the first Replace turns that into C:\app\cfg.xml. The
            // second Replace covers forms that keep a forward slash after the scheme.
            S = S.Replace("file:\\", "").Replace("file:/", "/");

            if (!CheckExists)
            {
                return S;
            }
            else
            {
                // File.Exists is false for a folder, so a name that resolves to a directory also
                // gives an empty string.
                if (File.Exists(S))
                    return S;
                else
                    return "";

            }
        }

        /// <summary>
        /// 写二进制文件
        /// </summary>
        /// <param name="AText"></param>
        /// <param name="AFileName"></param>
        public static void WriteBinaryFile(string AText, string AFileName)
        {
            // The path is resolved without an existence check because the file is about to be
            // created; FileMode.Create truncates any existing content.
            AFileName = CurrentPath(AFileName, false);
            FileStream fs = new FileStream(AFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
            // GetBytes returns only the encoded text. The byte-order-mark flag of UTF8Encoding
            // affects GetPreamble, not this array, so no mark is written.
            byte[] b = new System.Text.UTF8Encoding(true).GetBytes(AText);
            fs.Write(b, 0, b.Length);
            fs.Flush();
            fs.Close();
        }

        /// <summary>
        /// 读二进制文件
        /// </summary>
        /// <param name="AFileName"></param>
        /// <returns></returns>
        public static byte[] ReadBinaryFile(string AFileName)
        {
            byte[] result = new byte[0];

            AFileName = CurrentPath(AFileName, false);
            // With OpenOrCreate, a missing file is created empty and an empty array comes back
            // instead of an exception.
            FileStream fs = new FileStream(AFileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            result = br.ReadBytes((int)fs.Length);

            fs.Close();

            return result;
        }


        /// <summary>
        /// 获取计算机的CPUID
        /// </summary>
        /// <param name="cpuInfo"></param>
        /// <returns></returns>
        public static bool GetCPUID(out string cpuInfo)
        {
            // Returns the first processor that reports a ProcessorId and stops there. Processors
            // without the value are skipped rather than ending the search, and on false cpuInfo
            // stays an empty string.
            cpuInfo = "";
            ManagementClass cimobject = new ManagementClass("Win32_Processor");
            using (ManagementObjectCollection moc = cimobject.GetInstances())
            {
                foreach (ManagementObject mo in moc)
                {
                    if (mo.Properties["ProcessorId"].Value == null) continue;
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                    return true;
                }
            }
            return false;
        }

        public static int ToInt(object obj)
        {
            // Null, DBNull and any value Convert cannot turn into an Int32, including out-of-range
            // numbers, all give 0.
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                try
                {
                    return Convert.ToInt32(obj);
                }
                catch { return 0; }
            }
            else
                return 0;
        }
        public static Byte ToByte(object obj)
        {
            // Follows the same rules as ToInt, so a value above 255, such as 300, overflows inside
            // Convert.ToByte and comes back as 0.
            if (!Convert.IsDBNull(obj) && obj != null)
            {
                try
                {
                    return Convert.ToByte(obj);
                }
                catch { return 0; }
            }
            else
                return 0;
        }

        public static DateTime ToDateTime(object obj)
        {
            // Only DBNull is tested here. A null reaches Convert.ToDateTime, which returns
            // DateTime.MinValue for null, the same value used for failures.
            if (!Convert.IsDBNull(obj))
            {
                try
                {
                    return Convert.ToDateTime(obj);
                }
                catch { return DateTime.MinValue; }
            }
            else
                return DateTime.MinValue;
        }

        public static Double ToDouble(object obj)
        {
            // As with ToDateTime, a null passes through to Convert, which gives 0 for null.
            if (!Convert.IsDBNull(obj))
            {
                try
                {
                    return Convert.ToDouble(obj);
                }
                catch { return 0; }
            }
            else
                return 0;
        }

        public static decimal ToDecimal(object obj)
        {
            if (!Convert.IsDBNull(obj))
            {
                try
                {
                    return Convert.ToDecimal(obj);
                }
                catch { return 0; }
            }
            else
                return 0;
        }

        public static bool ToBoolean(object obj)
        {
            int sm;
            if (!Convert.IsDBNull(obj))
            {
                try
                {
                    // Numbers are tried first and any nonzero value is true, so 2 gives true while
                    // 0.4 rounds to 0 and gives false. Text such as true fails the integer parse
                    // and falls through to Convert.ToBoolean; text that is neither, such as yes,
                    // gives false.
                    sm = Convert.ToInt32(obj);
                    if (sm == 0)
                        return false;
                    else
                        return true;
                }
                catch
                {
                    try
                    {
                        return Convert.ToBoolean(obj);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 返回两头加上引号的S,默认为单引号
        /// </summary>
        /// <param name="S"></param>
        /// <returns></returns>
        public static string QuotedStr(string S, Char QuotedChar)
        {
            string tmpStr = S;

            int i;

            // Null or whitespace-only input gives just two quote characters, so the whitespace
            // itself is dropped.
            if (S == null || S.Trim() == "") { return QuotedChar + "" + QuotedChar; }
            // The loop walks from the end, so each inserted quote sits left of the indices still
            // to be visited and is never seen again; O'Brien becomes 'O''Brien'.
            for (i = tmpStr.Length - 1; i >= 0; i--)
                if (tmpStr[i] == QuotedChar)
                {
                    tmpStr = tmpStr.Insert(i, QuotedChar.ToString());
                }
            tmpStr = QuotedChar + tmpStr + QuotedChar;
            return tmpStr;
        }

        /// <summary>
        /// 返回两头加上引号的S,默认为单引号
        /// </summary>
        /// <param name="S"></param>
        /// <returns></returns>
        public static string QuotedStr(string S)
        {
            return QuotedStr(S, '\'');
        }

        /// <summary>
        /// 获取文件的版本
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFileVersion(string fileName)
        {
            // CurrentPath with its existence check returns an empty string for a missing file,
            // which File.Exists then rejects.
            fileName = CurrentPath(fileName);
            if (File.Exists(fileName))
            {
                FileVersionInfo ver = FileVersionInfo.GetVersionInfo(fileName);
                // FileVersion can be null when the file carries no version resource.
                return ver.FileVersion;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 判断一个数是不是2的整数次幂
        /// </summary>
        /// <param name="iNum">一个整数</param>
        /// <returns></returns>
        public static bool Is2Pow(int iNum)
        {
            // 1 and 0 are handled first because the loop would never stop at 0: 0 % 2 is 0 and
            // halving keeps it 0.
            if (iNum == 1)
            {
                return true;
            }
            else if (iNum == 0)
            {
                return false;
            }
            else
            {
                // Halves while the value is even until it reaches 1. For example, 8 goes 4, 2, 1
                // and returns true, while 12 goes 6 then 3, which is odd, and returns false.
                // Negative inputs end at -1, which is odd, so they return false.
                while (true)
                {
                    if (iNum % 2 != 0)
                    {
                        return false;
                    }
                    iNum /= 2;
                    if (iNum == 1)
                    {
                        return true;
                    }
                }
            }
        }
    }
}
