/*
 * Provides a machine-derived identifier plus symmetric encryption of strings and files.
 * GetUniqueID hashes the adapter addresses gathered by GetMacAddress together with the creation
 * time of the system's user32.dll, producing an MD5 hex string. GetMacAddress drives the Netbios
 * function through the nested NCB, LANA_ENUM and ADAPTER_STATUS structures and reads results out
 * of unmanaged buffers. All four encrypt and decrypt methods build DES transforms from the same
 * two constants, so data written by one encrypt method is read back only by its matching decrypt
 * method with those same constants.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace CommonLIB
{
    public class DESEncrypt
    {
        //默认密钥向量
        private const string initVecStr = "IV_PLACEHOLDER";

        //加密密钥
        private const string encKeyStr = "PH_KEY08";

        public DESEncrypt()
        {
        }
        /// <summary>
        /// 获取唯一ID
        /// </summary>
        /// <returns></returns>
        public static string GetUniqueID()
        {
            string strMac = "";
            // If the adapter lookup throws, the catch leaves strMac empty and the ID rests on the
            // file time alone.
            try
            {
                strMac = GetMacAddress();
            }
            catch { }
            //   加载操作系统组件信息
            string filePath = System.IO.Path.Combine(System.Environment.SystemDirectory, "user32.dll");
            // The creation time, formatted down to milliseconds, is appended after the adapter
            // string before hashing, so the same adapters and the same file time give the same ID.
            string strDate = System.IO.File.GetCreationTime(filePath).ToString("yyyyMMddHHmmssfff");
            return MD5(strMac + strDate);
        }
        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string MD5(string str)
        {
            string md5String = "";
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] result = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
            for (int i = 0; i < result.Length; i++)
            {
                // Each hash byte becomes two lowercase hex digits. Format x drops the leading zero
                // below 16, so 0x0F gives f, which is padded to 0f; a 16-byte MD5 digest therefore
                // yields 32 characters.
                string cc = result[i].ToString("x");
                if (cc.Length == 1) cc = "0" + cc;
                md5String += cc;
            }
            return md5String;
        }
        private static string GetMacAddress()
        {
            string strMac = "";

            int bufferSize;
            NCB ncb;
            // The first Netbios call enumerates adapter numbers into an unmanaged buffer sized for
            // LANA_ENUM. The buffer is copied into a managed struct and freed before the return
            // code is checked.
            bufferSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(LANA_ENUM));
            ncb = new NCB();
            ncb.ncb_command = (int)NCBCONST.NCBENUM;
            ncb.ncb_buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(bufferSize);
            ncb.ncb_length = (UInt16)bufferSize;
            char retCode = Win32API.Netbios(ref ncb);
            LANA_ENUM lenum = (LANA_ENUM)System.Runtime.InteropServices.Marshal.PtrToStructure(ncb.ncb_buffer, typeof(LANA_ENUM));
            System.Runtime.InteropServices.Marshal.FreeHGlobal(ncb.ncb_buffer);
            // A failed enumeration ends the lookup with an empty string.
            if (retCode != '\0') return "";

            ASTAT adapter = new ASTAT();
            // For each adapter number, a reset comes before the status query. A failed reset
            // returns an empty string and discards any addresses already collected.
            for (int i = 0; i < lenum.length; i++)
            {
                ncb.ncb_command = (int)NCBCONST.NCBRESET;
                ncb.ncb_lana_num = lenum.lana[i];
                retCode = Win32API.Netbios(ref ncb);
                if (retCode != '\0') return "";

                ncb.ncb_command = (int)NCBCONST.NCBASTAT;
                ncb.ncb_lana_num = lenum.lana[i];
                // An asterisk as the call name asks Netbios for the status of the local adapter
                // rather than a remote name.
                ncb.ncb_callname[0] = (byte)'*';
                // The buffer holds one ADAPTER_STATUS followed by NUM_NAMEBUF NAME_BUFFER entries,
                // the layout ASTAT describes; only the leading ADAPTER_STATUS is read back.
                bufferSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ADAPTER_STATUS)) + System.Runtime.InteropServices.Marshal.SizeOf(typeof(NAME_BUFFER)) * (int)NCBCONST.NUM_NAMEBUF;
                ncb.ncb_buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(bufferSize);
                ncb.ncb_length = (UInt16)bufferSize;
                retCode = Win32API.Netbios(ref ncb);
                adapter.adapt = (ADAPTER_STATUS)System.Runtime.InteropServices.Marshal.PtrToStructure(ncb.ncb_buffer, typeof(ADAPTER_STATUS));
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ncb.ncb_buffer);
                // A failed status query is skipped without ending the loop, unlike a failed reset.
                if (retCode == '\0')
                {
                    //   采集当前MAC 
                    if (i > 0) strMac += ":"; //单网卡的情况下应该不会执行。 
                    // Each byte is written as uppercase hex right-aligned in width 2, so 0x0A
                    // becomes a space followed by A, and the final Replace turns that space into
                    // 0. Addresses from several adapters are joined with colons: two adapters give
                    // 12 hex digits, a colon, then 12 more.
                    string sTemp = "{0,2:X}{1,2:X}{2,2:X}{3,2:X}{4,2:X}{5,2:X}";
                    strMac += string.Format(sTemp, adapter.adapt.adapter_address[0], adapter.adapt.adapter_address[1], adapter.adapt.adapter_address[2], adapter.adapt.adapter_address[3], adapter.adapt.adapter_address[4], adapter.adapt.adapter_address[5]);
                }
            }
            //   把6个空格字符置换为“0” 
            return strMac.Replace(' ', '0');
        }
        /// <summary>
        /// Mirrors the native adapter-number list: a count followed by a fixed array, of which only
        /// the first length entries are meaningful.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct LANA_ENUM
        {
            public byte length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.MAX_LANA)]
            public byte[] lana;
        }
        /// <summary>
        /// Sequential layout matching the native adapter status record. The first six bytes are the
        /// hardware address read by GetMacAddress; the remaining fields are not read here but give
        /// the struct its native size and field offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct ADAPTER_STATUS
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            //   此字段存储当前MAC值 
            public byte[] adapter_address;
            public byte rev_major;
            public byte reserved0;
            public byte adapter_type;
            public byte rev_minor;
            public UInt16 duration;
            public UInt16 frmr_recv;
            public UInt16 frmr_xmit;
            public UInt16 iframe_recv_err;
            public UInt16 xmit_aborts;
            public UInt32 xmit_success;
            public UInt32 recv_success;
            public UInt16 iframe_xmit_err;
            public UInt16 recv_buff_unavail;
            public UInt16 t1_timeouts;
            public UInt16 ti_timeouts;
            public UInt32 reserved1;
            public UInt16 free_ncbs;
            public UInt16 max_cfg_ncbs;
            public UInt16 max_ncbs;
            public UInt16 xmit_buf_unavail;
            public UInt16 max_dgram_size;
            public UInt16 pending_sess;
            public UInt16 max_cfg_sess;
            public UInt16 max_sess;
            public UInt16 max_sess_pkt_size;
            public UInt16 name_count;
        }
        /// <summary>
        /// Network control block passed by reference to Netbios. Command, buffer pointer and length
        /// go in, and the native call writes results such as the return code back into it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct NCB
        {
            public byte ncb_command;
            public byte ncb_retcode;
            public byte ncb_lsn;
            public byte ncb_num;
            public IntPtr ncb_buffer;
            public UInt16 ncb_length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
            public byte[] ncb_callname;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
            public byte[] ncb_name;
            public byte ncb_rto;
            public byte ncb_sto;
            public IntPtr ncb_post;
            public byte ncb_lana_num;
            public byte ncb_cmd_cplt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] ncb_reserve;
            public IntPtr ncb_event;
        }
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct NAME_BUFFER
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
            public byte[] name;
            public byte name_num;
            public byte name_flags;
        }
        /// <summary>
        /// Pairs an adapter status with its name table. GetMacAddress reads only the adapt field
        /// and sizes the unmanaged buffer itself.
        /// </summary>
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Ansi)]
        public struct ASTAT
        {
            public ADAPTER_STATUS adapt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NUM_NAMEBUF)]
            public NAME_BUFFER[] NameBuff;
        }
        /// <summary>
        /// The command codes go into ncb_command, and the size constants fix array lengths in the
        /// marshalled structures.
        /// </summary>
        public enum NCBCONST
        {
            //字符常数
            NCBNAMSZ = 16,        /*   name   length   */
            MAX_LANA = 254,       /*   value   is   0   to   254   */
            NCBENUM = 0x37,       /*   NCB   ENUMERATE   LANA   NUMBERS   */
            NRC_GOODRET = 0x00,       /*   Api调用未出现错误返回值   */
            NCBRESET = 0x32,       /*   NCB   RESET   */
            NCBASTAT = 0x33,       /*   NCB(W/NCBNAMSZ)   ADAPTER   STATUS   */
            NUM_NAMEBUF = 30 //预定的NAME_BUFF结构体大小
        }
        public class Win32API
        {
            /// <summary>
            /// The native function returns a single return code in which zero means success;
            /// GetMacAddress tests this by comparing with the null character.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("NETAPI32.DLL", EntryPoint = "Netbios")]
            public static extern char Netbios(ref  NCB ncb);

        }

        /// <summary>
        /// 字符串加密
        /// </summary>
        /// <param name="SourceStr"></param>
        /// <returns></returns>
        public static string EncryptString(string SourceStr)
        {
            try
            {
                // Text is encoded as UTF-8, encrypted with DES through a CryptoStream into memory
                // and returned as Base64; DecryptString reverses these steps in the opposite
                // order.
                byte[] bytIn = System.Text.Encoding.UTF8.GetBytes(SourceStr);

                MemoryStream ms = new MemoryStream();
                DES des = new DESCryptoServiceProvider();
                ICryptoTransform encrypto = des.CreateEncryptor(System.Text.Encoding.UTF8.GetBytes(encKeyStr), System.Text.Encoding.UTF8.GetBytes(initVecStr));
                CryptoStream cs = new CryptoStream(ms, encrypto, CryptoStreamMode.Write);
                try
                {
                    cs.Write(bytIn, 0, bytIn.Length);
                    // FlushFinalBlock writes the padded last block; reading ms before this call
                    // would miss the tail of the ciphertext.
                    cs.FlushFinalBlock();
                    return System.Convert.ToBase64String(ms.ToArray());
                }
                finally
                {
                    ms.Close();
                    ms.Dispose();
                    cs.Close();
                    cs.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null SourceStr, is rethrown as a plain Exception that
                // carries only the inner message, so callers cannot see the original exception
                // type.
                throw new Exception("在字符串加密的时候出现错误！错误提示： \n" + ex.Message);
            }
        }

        /// <summary>
        /// 字符串解密
        /// </summary>
        /// <param name="DeString"></param>
        /// <returns></returns>
        public static string DecryptString(string DeString)
        {
            try
            {
                // Invalid Base64 throws here and, like a wrong key or damaged data at
                // FlushFinalBlock, surfaces as the wrapped Exception below.
                byte[] bytEm = Convert.FromBase64String(DeString);

                MemoryStream ms = new MemoryStream();
                DES des = new DESCryptoServiceProvider();
                ICryptoTransform decrypto = des.CreateDecryptor(System.Text.Encoding.UTF8.GetBytes(encKeyStr), System.Text.Encoding.UTF8.GetBytes(initVecStr));
                CryptoStream cs = new CryptoStream(ms, decrypto, CryptoStreamMode.Write);
                try
                {
                    cs.Write(bytEm, 0, bytEm.Length);
                    cs.FlushFinalBlock();
                    // The decrypted bytes are read as UTF-8 to match EncryptString.
                    return System.Text.Encoding.UTF8.GetString(ms.ToArray());
                }
                finally
                {
                    ms.Close();
                    ms.Dispose();
                    cs.Close();
                    cs.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("在字符串解密的时候出现错误！错误提示： \n" + ex.Message);
            }
        }

        /// <summary>
        /// 文件加密
        /// </summary>
        /// <param name="inFileName">输入的文件名</param>
        /// <param name="outFileName">输出的文件名</param>
        public static void EncryptFile(string inFileName, string outFileName)
        {
            try
            {
                //打开输入文件
                FileStream inFile = new FileStream(inFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                //打开输出文件，打不开时先关闭输入文件
                FileStream outFile;
                try
                {
                    // OpenOrCreate together with SetLength(0) below truncates an existing output
                    // file, so old content never trails the new data. If the output cannot be
                    // opened, the input is closed before the exception propagates.
                    outFile = new FileStream(outFileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                }
                catch
                {
                    inFile.Close();
                    throw;
                }
                try
                {
                    outFile.SetLength(0);
                    byte[] bin = new byte[100]; //每次读取字节数    
                    long rdlen = 0;              //当前读取的总字节数   
                    long totlen = inFile.Length; //总字节数    
                    int len;                     //当前读取的字节数  
                    DES des = new DESCryptoServiceProvider();
                    //CreateEncryptor(key，IV)第一个参数是密钥，第二个参数是密钥向量  
                    ICryptoTransform encrypto = des.CreateEncryptor(System.Text.Encoding.UTF8.GetBytes(encKeyStr), System.Text.Encoding.UTF8.GetBytes(initVecStr));
                    CryptoStream cs = new CryptoStream(outFile, encrypto, CryptoStreamMode.Write);
                    try
                    {
                        //通过CreateEncryptor（）创建的对称性加密对象，把数据加密然后写入到输出文件中 
                        while (rdlen < totlen)
                        {
                            // Input is read in 100-byte chunks until the total read equals the
                            // length taken at the start; the CryptoStream buffers partial DES
                            // blocks between writes.
                            len = inFile.Read(bin, 0, bin.Length);
                            //把incrypt文件加密写入到outcrypt文件中  
                            cs.Write(bin, 0, len);
                            rdlen = rdlen + len;
                        }
                    }
                    finally
                    {
                        // Closing the CryptoStream writes the final padded block to outFile and
                        // also closes outFile, so the later Close calls on outFile repeat that
                        // close.
                        cs.Close();
                        cs.Dispose();
                    }
                }
                finally
                {
                    outFile.Close();
                    outFile.Dispose();
                    inFile.Close();
                    inFile.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("在文件加密的时候出现错误！错误提示： \n" + ex.Message);
            }
        }


        /// <summary>
        /// 文件解密
        /// </summary>
        /// <param name="inFileName">输入的文件名</param>
        /// <param name="outFileName">输出的文件名</param>
        public static void DecryptFile(string inFileName, string outFileName)
        {
            try
            {
                //打开输入文件
                FileStream inFile = new FileStream(inFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                //打开输出文件，打不开时先关闭输入文件
                FileStream outFile;
                try
                {
                    outFile = new FileStream(outFileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                }
                catch
                {
                    inFile.Close();
                    throw;
                }
                try
                {
                    outFile.SetLength(0);
                    byte[] bin = new byte[100]; //每次读取字节数    
                    long rdlen = 0;              //当前读取的总字节数   
                    long totlen = inFile.Length; //总字节数    
                    int len;                     //当前读取的字节数  
                    DES des = new DESCryptoServiceProvider();
                    //CreateDecryptor(key，IV)第一个参数是密钥，第二个参数是密钥向量  
                    ICryptoTransform decrypto = des.CreateDecryptor(System.Text.Encoding.UTF8.GetBytes(encKeyStr), System.Text.Encoding.UTF8.GetBytes(initVecStr));
                    CryptoStream cs = new CryptoStream(outFile, decrypto, CryptoStreamMode.Write);
                    try
                    {
                        //把数据解密然后写入到输出文件中 
                        while (rdlen < totlen)
                        {
                            // Works like EncryptFile with a decryptor. A wrong key or truncated
                            // input shows up when the CryptoStream is closed and the final block
                            // is checked, by which point the output file has already been
                            // truncated and partly written; the error is wrapped like the others.
                            len = inFile.Read(bin, 0, bin.Length);
                            cs.Write(bin, 0, len);
                            rdlen = rdlen + len;
                        }
                    }
                    finally
                    {
                        cs.Close();
                        cs.Dispose();
                    }
                }
                finally
                {
                    outFile.Close();
                    outFile.Dispose();
                    inFile.Close();
                    inFile.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("在文件解密的时候出现错误！错误提示： \n" + ex.Message);
            }
        }
    }
}
