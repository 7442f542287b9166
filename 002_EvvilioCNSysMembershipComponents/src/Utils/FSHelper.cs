/*
 * Reads and writes whole text files in a named encoding. Any failure, including an unknown
 * encoding name, is wrapped in a new Exception whose message is a fixed method label followed by
 * the original message.
 */
using System;
using System.IO;
using System.Text;

namespace Evvilio.CN.SysMembership.Components.Utils
{
    public class FSHelper
    {
        public static string ReadFile(string filePath, string encoding)
        {
            try
            {
                // A missing file gives an empty string rather than an error.
                if (File.Exists(filePath))
                {
                    //声明变量
                    StringBuilder strBuilder_AllText = new StringBuilder();
                    string currLine = string.Empty;

                    //定义流对象
                    using (StreamReader sr = new StreamReader(filePath, Encoding.GetEncoding(encoding)))
                    {
                        // AppendLine rewrites every line ending as Environment.NewLine and adds
                        // one after the last line, so a file without a final newline comes back
                        // with one.
                        while ((currLine = sr.ReadLine()) != null)
                        {
                            strBuilder_AllText.AppendLine(currLine);
                        }
                        sr.Close();
                    }

                    return strBuilder_AllText.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("BLL.FSOperation.ReadFile : " + ex.Message);
            }
        }

        public static void WriteFile(string filePath, string fileSrcCode, string fileEncoding)
        {
            try
            {
                // Passing false overwrites any existing file. WriteLine adds a line break after
                // the text, so each ReadFile then WriteFile round trip adds one more trailing
                // newline.
                using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding(fileEncoding)))
                {
                    sw.WriteLine(fileSrcCode);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("BLL.FSOperation.WriteFile : " + ex.Message);
            }
        }
    }
}
