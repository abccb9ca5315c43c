/*
 * Saves any object to an XML file with XmlSerializer and loads it back, using the file path held
 * by the instance. The path is either given directly or built from the process's current
 * directory. That directory is read when the constructor or the FileName setter runs, not at each
 * read or write. WriteFile serializes the object's runtime type, so ReadFile must be given that
 * same type or an instance of it. Both sides use Encoding.Default, so the file is read with the
 * encoding it was written with. When the file does not exist, reading throws nothing and falls
 * back to the caller's value or to null.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace ExLib.IO
{
    /// <summary>
    /// EnvParameter
    /// </summary>
    /// <remarks>任意クラスをXMLシリアライズにて書き込み、読み込みを行います。</remarks>
    public class EnvParameter
    {
        /// <summary>
        /// Full path used by every read and write; it is set by either constructor, by FilePath or
        /// by FileName.
        /// </summary>
        private string s_FilePath;
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public EnvParameter()
        {
            string CurrentDir = System.IO.Directory.GetCurrentDirectory();
            // With no argument the file is EnvInfo.xml in the current directory at construction
            // time, so a later change of the current directory does not move it.
            s_FilePath = System.IO.Path.Combine(CurrentDir, "EnvInfo.xml");
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="FilePath">設定ファイルのフルパス</param>
        public EnvParameter(string FilePath)
        {
            s_FilePath = FilePath;
        }

        public string FilePath
        {
            get { return s_FilePath; }
            set { s_FilePath = value; }
        }

        /// <summary>
        /// Write-only: the name is joined to the current directory at the moment of assignment, and
        /// if the value is already a rooted path, Path.Combine returns it unchanged.
        /// </summary>
        public string FileName
        {
            set 
            {
                string CurrentDir = System.IO.Directory.GetCurrentDirectory();
                s_FilePath = System.IO.Path.Combine(CurrentDir, value);
            }
        }

        /// <summary>
        /// 設定ファイルから任意クラスを読み込む
        /// </summary>
        /// <param name="EnvParm"></param>
        /// <returns>読み込んだ任意クラスobject</returns>
        public object ReadFile(object EnvParm)
        {
            StreamReader Strm = null;
            try
            {
                // A missing file is not an error: the caller's object comes back exactly as
                // passed, so it serves as the default settings.
                if (File.Exists(s_FilePath))
                {
                    //ファイルを開く
                    Strm = new StreamReader(s_FilePath, System.Text.Encoding.Default);
                    //XmlSerializerオブジェクトを作成
                    XmlSerializer xmlSO = new XmlSerializer(EnvParm.GetType());
                    //XMLファイルから読み込み、逆シリアル化する
                    EnvParm = xmlSO.Deserialize(Strm);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (Strm != null)
                {
                    Strm.Close();
                }
            }
            return EnvParm;
        }
        /// <summary>
        /// 任意クラスを起動して設定ファイルから読み込む
        /// </summary>
        /// <param name="classType"></param>
        /// <returns>読み込んだ任意クラスobject</returns>
        public object ReadFile(Type classType)
        {
            object EnvParm = null;
            StreamReader Strm = null;
            try
            {
                // Unlike the object overload, a missing file makes this overload return null, so
                // callers need a null check before casting the result.
                if (File.Exists(s_FilePath))
                {
                    //ファイルを開く
                    Strm = new StreamReader(s_FilePath, System.Text.Encoding.Default);
                    //XmlSerializerオブジェクトを作成
                    XmlSerializer xmlSO = new XmlSerializer(classType);
                    //XMLファイルから読み込み、逆シリアル化する
                    EnvParm = xmlSO.Deserialize(Strm);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (Strm != null)
                {
                    Strm.Close();
                }
            }
            return EnvParm;
        }
        /// <summary>
        /// 設定ファイルを任意クラスで上書き作成する。
        /// </summary>
        /// <param name="EnvParm">任意クラスのEnvParmのobjectのインスタンス</param>
        public void WriteFile(object EnvParm)
        {
            StreamWriter Strm = null;
            try
            {
                //注意 ファイルは開くと同時に空になる
                Strm = new StreamWriter(s_FilePath, false, System.Text.Encoding.Default);
                //XmlSerializerオブジェクトを作成
                XmlSerializer xmlSO = new XmlSerializer(EnvParm.GetType());
                //任意クラスの内容をXMLファイルに保存する
                xmlSO.Serialize(Strm, EnvParm);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (Strm != null)
                {
                    Strm.Close();
                }
            }
        }
    }
}
