/*
 * Demonstrates Json.NET on fixed strings and writes each result into the response. Button1 walks a
 * JSON text token by token. Button2 parses an array and reads values by index and key. Button3
 * serializes a UserInfo and reads one back.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using VA.Utils;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.IO;


namespace PRINENOR.Modules.DevTemplate.json.aspnet_json
{
    public partial class json_test1 : System.Web.UI.Page
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string jsonText = "{\"name\" : \"zhangsan\", \"sex\" : \"male\"}";
            JsonReader jsReader = new JsonTextReader(new StringReader(jsonText));
            // Each Read moves one token. For the two-pair object this prints StartObject, a
            // PropertyName and a String for each pair, then EndObject, with the type and value
            // empty for the object tokens.
            while (jsReader.Read())
            {
                Response.Write(jsReader.TokenType + "-----" + jsReader.ValueType
                    + "-----" + jsReader.Value + "<br />");
            }
        }
        protected void Button2_Click(object sender, EventArgs e)
        {
            string jsonText = "[{'name':'zhangsan','sex':'male'},{'name':'lisi','sex':'female'}]";
            // Json.NET accepts the single-quoted strings, and a top-level array parses to a
            // JArray, so the cast holds for this text.
            JArray jsonObject = (JArray)JsonConvert.DeserializeObject(jsonText);

            string name1 = jsonObject[0]["name"].ToString();
            string sex1 = jsonObject[0]["sex"].ToString();
            Response.Write(name1 + "|" + sex1);
            Response.Write("<br>");
            Response.Write("===============================");
            Response.Write("<br>");

            // Each array element is a JObject, so indexing through it gives the same values as the
            // direct lookup above.
            JObject jsonObject2 = (JObject)jsonObject[0];
            string name2 = jsonObject2["name"].ToString();
            string sex2 = jsonObject2["sex"].ToString();
            Response.Write(name2 + "|" + sex2);
        }
        protected void Button3_Click(object sender, EventArgs e)
        {
            UserInfo ui = new UserInfo();
            ui.UserName = "zhangsan";
            ui.UserSex = "male";

            JsonSerializer jsonSerializer = new JsonSerializer();

            StringWriter sw = new StringWriter();

            jsonSerializer.Serialize(new JsonTextWriter(sw), ui);

            Response.Write("序列化后的字符串：" + sw.GetStringBuilder().ToString());

            StringReader sr = new StringReader("{\"UserName\":\"zhangsan\", \"UserSex\":\"male\"}");

            // Properties are matched by name, so UserName and UserSex are filled from the fixed
            // text.
            UserInfo userInfo = (UserInfo)jsonSerializer.Deserialize(new JsonTextReader(sr), typeof(UserInfo));

            Response.Write("反序列化成类：UserName=>" + userInfo.UserName);
        }
    }
}
