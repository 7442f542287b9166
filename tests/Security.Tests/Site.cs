using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Security.Tests
{
    /// <summary>A browser for the site started by tests/run: keeps cookies, posts WebForms forms with their hidden fields.</summary>
    public class Site
    {
        public static readonly string Root = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080";
        readonly HttpClient client;

        public Site()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            { Timeout = TimeSpan.FromMinutes(3) };
            // A browser's User-Agent: with none, Mono serves a down-level page with other hidden fields and script.
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64; rv:128.0) Gecko/20100101 Firefox/128.0");
        }

        public string Location { get; private set; }
        public HttpStatusCode Status { get; private set; }
        public string Html { get; set; }

        public string Get(string path)
        {
            return Read(client.GetAsync(Root + path).Result);
        }

        /// <summary>Posts the form of the page last read (or of <paramref name="path"/>) with the given fields.</summary>
        public string Post(string path, params string[] nameValues)
        {
            if (Html == null || !Html.Contains("__VIEWSTATE")) Get(path);
            var fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            for (int i = 0; i < nameValues.Length; i += 2) fields[nameValues[i]] = nameValues[i + 1];
            return Read(client.PostAsync(Root + path, new FormUrlEncodedContent(fields)).Result);
        }

        /// <summary>Runs SQL on the stand-in's database, for data that no page writes (shops, statuses).</summary>
        public static void Sql(string text)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DevTemplate_ConnectionString"].ConnectionString))
            {
                connection.Open();
                new System.Data.SqlClient.SqlCommand(text, connection).ExecuteNonQuery();
            }
        }

        public Site SignIn(string userID = "administrator", string password = "admin@123")
        {
            Html = null;
            Post("/Login.aspx", "txtUserID", userID, "txtPassword", password, "btnLogin", "登录");
            return this;
        }

        string Read(HttpResponseMessage response)
        {
            Status = response.StatusCode;
            Location = response.Headers.Location == null ? null : response.Headers.Location.OriginalString;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }
    }
}
