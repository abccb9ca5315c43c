/*
 * Saves a settings object to an XML file and loads it back with XmlSerializer. The file location
 * is kept in one path field that every read and write uses. A constructor or the FilePath/FileName
 * setters set that path, and ReadFile and WriteFile use whatever path is current when they are
 * called. Both use Encoding.Default, so a file written here reads back the same way.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
namespace TextTalk
{
    #region 参数环境的对象类型声明

    public class EnvParameter
    {
        private string s_FilePath;     //环境参数文件的绝对路径


        public EnvParameter()
        {
            //设置默认路径为应用当前路径+EnvInfo.xml
            string strFolderPath = System.IO.Directory.GetCurrentDirectory(); //文件夹路径
            // The default is relative to the process working directory, not the executable's
            // folder, so D:\Work gives D:\Work\EnvInfo.xml.
            s_FilePath = Path.Combine(strFolderPath, "EnvInfo.xml");
        }

        public EnvParameter(string FilePath)
        {
            s_FilePath = FilePath;
        }

        /// <summary>
        /// 文件的绝对路径
        /// </summary>
        public string FilePath
        {
            get { return s_FilePath; }
            set { s_FilePath = value; }
        }

        /// <summary>
        /// This property is write-only. If the value is an absolute path, Path.Combine returns it
        /// unchanged and the working directory is ignored.
        /// </summary>
        public string FileName
        {
            //获取应用当前路径+文件名
            set
            {
                string strFolderPath = System.IO.Directory.GetCurrentDirectory(); //文件夹路径
                s_FilePath = Path.Combine(strFolderPath, value);
            }
        }


        /// <summary>
        /// 从文件中把文件中的参数读取成一个对象
        /// </summary>
        /// <param name="EnvParm">参数对象类型</param>
        /// <returns>返回参数类型对象</returns>
        public object ReadFile(Object EnvParm)
        {
            StreamReader strr = null;  //文件读取流
            try
            {
                // If the file does not exist, the argument is returned untouched, so the caller
                // keeps its defaults. A null argument fails at GetType below.
                if (System.IO.File.Exists(s_FilePath))
                {
                    strr = new StreamReader(s_FilePath, Encoding.Default);
                    XmlSerializer xmlsr = new XmlSerializer(EnvParm.GetType()); //创建XMLSerializer对象传递的参数是编写代码时已经确定的类，否则点击的时候会出问题。

                    // This replaces the local reference with a new object rather than filling the
                    // caller's one, so callers must use the return value.
                    EnvParm = xmlsr.Deserialize(strr);
                }
            }
            catch (Exception ex) //catch是处理异常现象的代码块
            {
                throw ex;
            }
            finally
            {
                // The reader is closed whether deserialization succeeds or throws.
                if (strr != null)
                {
                    strr.Close();  //关闭文件
                }
            }
            return EnvParm;
        }


        /// <summary>
        /// 从文件中把文件中的参数读取成一个对象
        /// </summary>
        /// <param name="classType">参数对象类型</param>
        /// <returns>返回参数类型对象</returns>
        public object ReadFile(Type classType)
        {
            // Callers must check for null when the file is missing.
            object EnvParm = null;  //文件不存在时返回null
            StreamReader strr = null;  //文件读取流
            try
            {
                if (System.IO.File.Exists(s_FilePath))
                {
                    strr = new StreamReader(s_FilePath, Encoding.Default);
                    // classType must be the type that was written, otherwise Deserialize throws.
                    XmlSerializer xmlsr = new XmlSerializer(classType); //创建XMLSerializer对象传递的参数是编写代码时已经确定的类，否则点击的时候会出问题。

                    EnvParm = xmlsr.Deserialize(strr);
                }
            }
            catch (Exception ex) //catch是处理异常现象的代码块
            {
                throw ex;
            }
            finally
            {
                if (strr != null)
                {
                    strr.Close();  //关闭文件
                }
            }
            return EnvParm;
        }


        /// <summary>
        /// 把对象写入到参数文件中
        /// </summary>
        /// <param name="EnvParm">参数对象类型</param>
        public void WriteFile(Object EnvParm)
        {
            StreamWriter strw = null;  //文件写入流
            try
            {

                // An existing file is overwritten, and a missing one is created, but its folder
                // must already exist.
                strw = new StreamWriter(s_FilePath, false, Encoding.Default); //创建写入流，参数文件位置,false表示覆盖；编码集字符
                // The object's runtime type decides the XML root, so it should be read back with
                // that same type.
                XmlSerializer xmlsr = new XmlSerializer(EnvParm.GetType()); //创建xml序列化对象

                xmlsr.Serialize(strw, EnvParm); //写入XML流

            }
            catch (Exception ex) //catch是处理异常现象的代码块
            {
                throw ex;
            }
            finally
            {
                if (strw != null)
                {
                    strw.Close();  //关闭文件
                }
            }



        }
    }
    #endregion

}
