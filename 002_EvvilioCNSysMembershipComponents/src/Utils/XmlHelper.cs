/*
 * Loads an XML file either as a DataSet or as an XmlDocument. It can also set the value attribute
 * of the appSettings entry keyed ConnectionString to a fixed connection string and save the file
 * back in place.
 */
using System.Data;
using System.Xml;

namespace Evvilio.CN.SysMembership.Components.Utils
{
    public class XmlHelper
    {
        /// <summary>
        /// 把XML直接输出成Dataset (适用于一些制式的XML文件)
        /// </summary>
        /// <param name="xmlFileName">XML文件名</param> 
        /// <returns>Dataset</returns> 
        public static DataSet ReadXmlByDataSet(string xmlFileName)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(xmlFileName);
            return ds;
        }

        public static void EditXml(string xmlFileName)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops external DTDs or entities from being fetched while the file
            // loads.
            doc.XmlResolver = null;
            doc.Load(xmlFileName);

            string xpath = "//appSettings";
            XmlNode appSettings = doc.SelectSingleNode(xpath);
            XmlNodeList nodeList = appSettings.ChildNodes;
            if (nodeList.Count > 0)
            {
                foreach (XmlNode node in nodeList)
                {
                    // The Attributes null check skips comment and text children. Only children of
                    // the first appSettings element whose key is exactly ConnectionString are
                    // changed.
                    if (node.Attributes != null && node.Attributes["key"] != null && node.Attributes["key"].InnerText == "ConnectionString")
                    {
                        node.Attributes["value"].Value = "server=(local);uid=sa;pw=<password>;database=northwind;";
                    }
                }
            }

            doc.Save(xmlFileName);
        }
    }
}
