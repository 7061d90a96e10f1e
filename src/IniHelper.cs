using System;
using System.Runtime.InteropServices;

namespace StaticCode
{
    /// <summary>
    /// 对INI文件进行写 “读”操作（调用win32 Ini文件的API，所以必须运行在Windows系统之上）
    ///     作用：在WinForm中读、写.ini文件
    /// 
    /// 若要直接调用Windows的API读Ini文件
    ///     先导入必要的类： using System.Runtime.InteropServices;
    ///         然后声明 API，STRING：C的变量
    ///             1、以W结尾的，是采用UNICODE字符编码；
    ///             2、以A结尾的，是采用ANSI字符编码（数据以字节为单位）；的字符串；[DllImportAttribute("kernel32")]
    /// 
    /// </summary>
    public class IniHelper
    {
        #region 三个方法；见名知义

        /// <summary>
        /// 读：根据Key，读取Value；
        /// </summary>
        /// <param name="section">段落</param>
        /// <param name="key">存在的键名；若为null，则返回节点下的所有key</param>
        /// <param name="def">若无法读取，则该默认值</param>
        /// <param name="filePath">Ini文件路径；若为空值，则采用默认路径</param>
        /// <returns></returns>
        public static string M_Read(string section, string key, string def,string filePath ="")
        {
            // Whitespace-only paths also fall back to the default, not just null or empty ones.
            if(string.IsNullOrWhiteSpace( filePath))
            {
                // The default should be a full path. The Win32 INI functions look for a bare file
                // name in the Windows directory, not the working directory.
                filePath = IniHelper.G_IniFileName;
            }

            // The buffer must hold the 1024 characters of the nSize passed below, or the API could
            // write past it. Longer values come back truncated to fit.
            IntPtr temp = Marshal.AllocHGlobal(1024 * sizeof(char));
            // Reading back the returned length, not up to the first NUL, keeps every key name when
            // key is null. A missing file, section or key yields def; a null def yields "".
            string value = Marshal.PtrToStringAuto(temp, IniHelper.GetPrivateProfileString(section, key, def, temp, 1024, filePath));
            Marshal.FreeHGlobal(temp);
            return value;
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="filePath">Ini文件路径；若为空值，则采用默认路径</param>
        /// <returns></returns>
        public static int M_Write(string section, string key, string value, string filePath = "")
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = IniHelper.G_IniFileName;
            }
            // The API returns nonzero on success and zero on failure. Callers must check this,
            // because no exception is raised.
            return IniHelper.WritePrivateProfileString(section, key, value, filePath);
        }

        /// <summary>
        /// 删除一个段落
        /// </summary>
        /// <param name="section"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static int M_DeleteSection(string section, string filePath = "")
        {
            // M_Write would resolve the default path itself, so this check only repeats it.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = IniHelper.G_IniFileName;
            }
            // A null key together with a null value tells WritePrivateProfileString to remove the
            // whole section, including every key in it.
            return M_Write(section, null, null, filePath);
        }

        /// <summary>
        /// 删除一个键
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static int M_DeleteKey(string section, string key, string filePath = "")
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                filePath = IniHelper.G_IniFileName;
            }
            // A null value with a real key tells WritePrivateProfileString to remove just that key
            // and leave the rest of the section.
            return M_Write(section, key, null, filePath);
        }
        #endregion


        #region 两个Win32方法

        /// <summary>
        /// 读
        /// 两个注意点：1、Ini文件不存在；
        ///             2、Section、Key本身不存在；
        /// </summary>
        /// <param name="lpAppName">INI文件的段落，</param>
        /// <param name="lpKeyName">INI文件的Key；若为null，则返回节点下的所有key</param>
        /// <param name="lpDefault">当无法读取目标值时，返回该默认值</param>
        /// <param name="lpReturnedString">C++中，申请内存，而C#则是初始化一个对象；所获取的值存储到该缓冲区</param>
        /// <param name="nSize">lpReturnedString的长度</param>
        /// <param name="lpFileName">Ini配置文件名（须提供该文件的完整路径）</param>
        /// <returns>返回所获取的值的长度</returns>
        [DllImport("kernel32", CharSet = CharSet.Auto)]
        static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, IntPtr lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// 写入Ini文件
        /// 两个注意点：1、Ini文件不存在；
        ///             2、Section、Key本身不存在；
        /// </summary>
        /// <param name="lpApplicationName">INI文件的段落</param>
        /// <param name="lpKeyName">INI文件的Key</param>
        /// <param name="lpString">待写入的新值</param>
        /// <param name="lpFileName">INI文件</param>
        /// <returns>成功则返回非0的值（其实应该返回bool类型的值，但为了保持C++时代与Windows系统的兼容性）</returns>
        [DllImport("kernel32", CharSet = CharSet.Auto)]
        static extern int WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);
        #endregion



        /// <summary>
        /// 默认的Ini文件路径（一般采用完整路径）
        /// 项目中，用户可以通过采用IniHelper的DLL文件的方式客户以接口方式调用，故尝试用静态方法，方便后期应用。
        /// </summary>
        public static string G_IniFileName =  "";

  }
  }
