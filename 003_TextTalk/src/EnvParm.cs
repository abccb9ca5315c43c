using System;
namespace TextTalk
{
    /// <summary>
    /// Plain public fields with a parameterless constructor let XmlSerializer write and read every
    /// setting; a field missing from the file keeps its default.
    /// </summary>
    [Serializable]
    public class EnvParm
    {
        public string FilePath; //转换文件存放路径
        public int VoiceNo;      //语音编号
        public int Frequency;    //语速 
        public double tkba;      //停顿参数-逗号
        public double tkbb;      //停顿参数
        public double tkbr;      //停顿参数-人名
        public double tkbfm;     //停顿参数-非名词
        public double tkbu;      //停顿参数-换行
        public double tkbjm;     //停顿参数-机构名为人名开始的
        public double tkbjf;     //停顿参数-机构名不为人名开始的
    }
}
