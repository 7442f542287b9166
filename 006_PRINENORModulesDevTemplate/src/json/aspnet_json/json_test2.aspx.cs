/*
 * Demonstrates JavaScriptSerializer from System.Web.Extensions, and each button writes its result
 * into the response. Buttons 3 to 6 serialize an object, a list, a dictionary and a string array,
 * and the first two of these also read the text back. Buttons 7 to 9 deserialize fixed
 * single-quoted JSON into dictionaries, into a typed ComplexObject, or into an untyped object
 * graph.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Web.Script.Serialization;

using VA.Utils;

namespace PRINENOR.Modules.DevTemplate.json.aspnet_json
{
    public partial class json_test2 : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void Button3_Click(object sender, EventArgs e)
        {
            UserInfo UserInfo = new UserInfo();
            UserInfo.UserName = "zhangsan";
            UserInfo.UserSex = "male";

            JavaScriptSerializer Jss = new JavaScriptSerializer();

            // Public properties become JSON members, giving text of the form
            // {"UserName":"...","UserSex":"..."}.
            string jsonstring = Jss.Serialize(UserInfo);

            Response.Write("序列化后的字符串：" + jsonstring);
            Response.Write("<br />");
            // Members are mapped back to properties by name, so the round trip gives the same
            // UserName.
            UserInfo UserInfo2 = Jss.Deserialize<UserInfo>(jsonstring);
            Response.Write("UserName:" + UserInfo2.UserName);
        }
        protected void Button4_Click(object sender, EventArgs e)
        {
            List<UserInfo> list = new List<UserInfo>();
            list.Add(new UserInfo() { UserName = "zhangsan", UserSex = "male" });
            list.Add(new UserInfo() { UserName = "lisi", UserSex = "female" });

            JavaScriptSerializer Jss = new JavaScriptSerializer();

            string jsonstring = Jss.Serialize(list);

            Response.Write("序列化后的字符串：" + jsonstring);

            // Index 0 is the first element of the array, in the order the list was filled.
            UserInfo UserInfo2 = Jss.Deserialize<List<UserInfo>>(jsonstring)[0];
            Response.Write("UserName:" + UserInfo2.UserName);
        }
        protected void Button5_Click(object sender, EventArgs e)
        {
            JavaScriptSerializer jss = new JavaScriptSerializer();

            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("FirstName", "Alex");
            dict.Add("LastName", "Sample");
            // A string-keyed dictionary is written as one JSON object with one member per key.
            string jsonStr = jss.Serialize(dict);

            Response.Write("序列化后的字符串：" + jsonStr.ToString());
        }
        protected void Button6_Click(object sender, EventArgs e)
        {
            string[] users = { "老婆", "小三" };
            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            string json = jsonSerializer.Serialize(users);
            Response.Write(json);
        }
        protected void Button7_Click(object sender, EventArgs e)
        {
            string jsonStr = "[{'name':'zhangsan','sex':'male'},{'name':'lisi','sex':'female'}]";
            JavaScriptSerializer jss = new JavaScriptSerializer();

            // Each object in the array becomes one dictionary keyed by member name.
            List<Dictionary<string, string>> list = jss.Deserialize<List<Dictionary<string, string>>>(jsonStr);
            foreach (Dictionary<string, string> dictTemp in list)
            {
                foreach (string key in dictTemp.Keys)
                {
                    string value = null;
                    // The key comes from Keys, so TryGetValue always succeeds here and value holds
                    // the member text.
                    dictTemp.TryGetValue(key, out value);
                    Response.Write(key + ":" + value + ",");
                }
                Response.Write("<br />");
            }
        }
        protected void Button8_Click(object sender, EventArgs e)
        {
            string jsonStr = "{'rowcnt':'2', 'users': [{'name':'zhangsan1','sex':'male'},{'name':'lisi','sex':'female'}] }";
            JavaScriptSerializer jss = new JavaScriptSerializer();

            // RowCnt is a string, so the quoted '2' fits it, and each user object becomes one
            // dictionary in Users.
            ComplexObject obj = jss.Deserialize<ComplexObject>(jsonStr);
            ComplexObject objTemp = obj;
            Response.Write("rowCnt : " + objTemp.RowCnt);
            Response.Write("<br />");
            List<Dictionary<string, string>> list = objTemp.Users;
            foreach (Dictionary<string, string> dictTemp in list)
            {
                foreach (string key in dictTemp.Keys)
                {
                    string value = null;
                    dictTemp.TryGetValue(key, out value);
                    Response.Write(key + ":" + value + ",");
                }
                Response.Write("<br />");
            }
        }
        protected void Button9_Click(object sender, EventArgs e)
        {
            string jsonStr = "{'rowcnt':'2', 'table': '1' }";
            JavaScriptSerializer jss = new JavaScriptSerializer();

            // DeserializeObject returns an untyped graph in which a JSON object comes back as
            // Dictionary<string, object>, so the cast holds.
            System.Object obj = jss.DeserializeObject(jsonStr);
            Dictionary<string, System.Object> objTemp = (Dictionary<string, System.Object>)obj;
            Response.Write("<br />");
        }
    }

    /// <summary>
    /// Target type for Button8: the row count as a string, and the user list as one dictionary per
    /// JSON object.
    /// </summary>
    class ComplexObject
    {
        public string RowCnt
        {
            get;
            set;
        }

        public List<Dictionary<string, string>> Users
        {
            get;
            set;
        }
    }
}
