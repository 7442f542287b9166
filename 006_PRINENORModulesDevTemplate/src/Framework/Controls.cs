// The maker's PRINENOR.Controls that the dev-template pages declare, written from their callers;
// VA.Controls is the same set under the other name.
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PRINENOR.Controls
{
    /// <summary>
    /// A text box that checks itself: Required and ValidationExpression (a regular expression the
    /// whole text must match, when there is text) are checked in the browser before the form is sent,
    /// and again on the server as one of the page's validators; ErrorMessage is what a failure shows.
    /// </summary>
    public class TextBox : System.Web.UI.WebControls.TextBox, IValidator
    {
        public bool Required { get; set; }
        public string ValidationExpression { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsValid { get; set; } = true;
        bool Checked { get { return Required || !string.IsNullOrEmpty(ValidationExpression); } }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Checked) Page.Validators.Add(this);
        }

        public void Validate()
        {
            string text = Text.Trim();
            IsValid = text.Length == 0 ? !Required
                : string.IsNullOrEmpty(ValidationExpression) || Regex.IsMatch(text, "^(?:" + ValidationExpression + ")$");
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!Checked) return;
            var script = Page.ClientScript;
            script.RegisterArrayDeclaration("PRINENOR_Fields", string.Format("{{id:'{0}',required:{1},pattern:{2},message:{3}}}",
                ClientID, Required ? "true" : "false", HttpUtility.JavaScriptStringEncode(ValidationExpression ?? "", true),
                HttpUtility.JavaScriptStringEncode(ErrorMessage ?? "", true)));
            script.RegisterClientScriptBlock(typeof(TextBox), "validate", @"
function PRINENOR_Validate() {
  var messages = [];
  for (var i = 0; i < PRINENOR_Fields.length; i++) {
    var f = PRINENOR_Fields[i], box = document.getElementById(f.id);
    if (!box) continue;
    var text = box.value.replace(/^\s+|\s+$/g, '');
    if (text ? f.pattern && !new RegExp('^(?:' + f.pattern + ')$').test(text) : f.required) messages.push(f.message);
  }
  var summaries = document.querySelectorAll('.ValidationSummary');
  for (var j = 0; j < summaries.length; j++) summaries[j].innerHTML = messages.join('<br />');
  if (messages.length) alert(messages.join('\n'));
  return messages.length == 0;
}", true);
            script.RegisterOnSubmitStatement(typeof(TextBox), "validate", "if (!PRINENOR_Validate()) return false;");
        }
    }

    /// <summary>Shows the error messages of the page's validators that failed, and those the browser check finds.</summary>
    public class ValidationSummary : WebControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\" class=\"ValidationSummary\" style=\"color:red\">", ClientID);
            foreach (IValidator validator in Page.Validators)
                if (!validator.IsValid) writer.Write(HttpUtility.HtmlEncode(validator.ErrorMessage) + "<br />");
            writer.Write("</div>");
        }
    }

    /// <summary>A line of help text beside a form.</summary>
    public class Hint : Label { }

    /// <summary>
    /// Drops a list under a text box while the user types: the list is the HTML table that DataSrc
    /// answers for ?keywords=..., and a row picked with the mouse puts its second cell (the name)
    /// into the text box and its first cell (the id) into the ValueControlID field.
    /// </summary>
    public class SmartDropDownList : WebControl
    {
        public string TargetControlID { get; set; }
        public string ValueControlID { get; set; }
        public string DataSrc { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(SmartDropDownList), "script", @"
var ObvaLinSmartDropDownList_Current = null;
function ObvaLinSmartDropDownList_Attach(boxId, valueId, listId, src) {
  var box = document.getElementById(boxId), list = document.getElementById(listId);
  var me = { box: box, value: document.getElementById(valueId), list: list };
  box.setAttribute('autocomplete', 'off');
  box.onfocus = function () { ObvaLinSmartDropDownList_Current = me; };
  box.onblur = function () { list.style.display = 'none'; };
  box.onkeyup = function () {
    var x = new XMLHttpRequest();
    x.open('GET', src + (src.indexOf('?') < 0 ? '?' : '&') + 'keywords=' + encodeURIComponent(box.value));
    x.onload = function () {
      var t = x.responseText, html = t.substring(t.indexOf('|') + 1, t.lastIndexOf('|'));
      list.innerHTML = html; list.style.display = html ? 'block' : 'none';
    };
    x.send();
  };
}
function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(row) { row.style.backgroundColor = '#dde8f8'; }
function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(row) { row.style.backgroundColor = ''; }
function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(row) {
  var me = ObvaLinSmartDropDownList_Current;
  me.box.value = row.cells[1].innerText;
  if (me.value) me.value.value = row.cells[0].innerText;
  me.list.style.display = 'none';
}", true);
            Page.ClientScript.RegisterStartupScript(typeof(SmartDropDownList), ClientID, string.Format(
                "ObvaLinSmartDropDownList_Attach('{0}', '{1}', '{2}', '{3}');", NamingContainer.FindControl(TargetControlID).ClientID,
                ValueControlID == null ? "" : NamingContainer.FindControl(ValueControlID).ClientID, ClientID, ResolveUrl(DataSrc)), true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"{0}\" style=\"display:none;position:absolute;background:#fff;border:1px solid #999;z-index:10\"></div>", ClientID);
        }
    }
}

namespace PRINENOR.Controls.Pager
{
    /// <summary>The look of a Creator's navigation (its CSS class); a class so that VA.Controls.Pager reaches the same values.</summary>
    public class Stlye
    {
        public static readonly Stlye Default = new Stlye("Default"), Elegancy1 = new Stlye("Elegancy1"),
            RedirectStyle_QueryStringMode = new Stlye("RedirectStyle_QueryStringMode");
        private readonly string name;

        protected Stlye(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    /// <summary>The page navigation of a list that reloads the page with ?Page=n.</summary>
    public class Creator
    {
        private readonly Stlye style;

        public Creator(Stlye style) { this.style = style; }

        public int GetRdCnt(int recordCount) { return recordCount; }

        /// <summary>
        /// pageName ends with "?" or "&amp;"; each link keeps the request's other query values (a search's
        /// keywords, say), then extra. currPage is brought within 1..page count.
        /// </summary>
        public string ShowPageNavigation(ref int currPage, int recordCount, int pageSize, int navSize, string pageName, string extra = "")
        {
            int pageCount = Navigation.PageCount(recordCount, pageSize);
            currPage = Math.Max(1, Math.Min(currPage, pageCount));
            var kept = new StringBuilder();
            var query = HttpContext.Current == null ? new System.Collections.Specialized.NameValueCollection() : HttpContext.Current.Request.QueryString;
            foreach (string key in query)
                if (key != null && !key.Equals("Page", StringComparison.OrdinalIgnoreCase))
                    kept.Append("&" + HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(query[key]));
            return Navigation.Html("pager_" + style, currPage, recordCount, pageCount, navSize,
                n => "href=\"" + pageName + "Page=" + n + kept + extra + "\"");
        }
    }

    /// <summary>The page navigation of a list that changes pages by a client callback, without a reload.</summary>
    public class AjaxCreator
    {
        /// <summary>Each link calls the page's client function named by clientFunction, or PageTo(n) when it is empty.</summary>
        public string ShowPageNavigation(int currPage, int recordCount, int pageSize, int navSize, string clientFunction, out int pageCount)
        {
            pageCount = Navigation.PageCount(recordCount, pageSize);
            string function = string.IsNullOrEmpty(clientFunction) ? "PageTo" : clientFunction;
            return Navigation.Html("pager_ajax", currPage, recordCount, pageCount, navSize,
                n => "href=\"javascript:void(0)\" onclick=\"" + function + "(" + n + ");return false;\"");
        }

        /// <summary>
        /// Writes PageTo(n) for a page that is its own callback handler and answers a page number with
        /// the list's HTML: the answer replaces the content of containerID, then afterScript runs.
        /// The list of currPage is asked for as soon as the page (at pageUrl, the page itself) has loaded.
        /// </summary>
        public void RegisterClientScript(System.Web.UI.Page page, string currPage, string pageUrl, string containerID, string afterScript)
        {
            page.ClientScript.RegisterClientScriptBlock(typeof(AjaxCreator), "PageTo",
                "function PageTo(n) { " + page.ClientScript.GetCallbackEventReference(page, "String(n)", "AjaxCreator_Show", "null") + "; }\n" +
                "function AjaxCreator_Show(html) { document.getElementById('" + containerID + "').innerHTML = html; " + afterScript + "; }", true);
            page.ClientScript.RegisterStartupScript(typeof(AjaxCreator), "PageTo", "PageTo(" + int.Parse(currPage) + ");", true);
        }
    }

    static class Navigation
    {
        public static int PageCount(int recordCount, int pageSize)
        {
            return Math.Max(1, (recordCount + pageSize - 1) / pageSize);
        }

        /// <summary>"共 N 条 第 x/y 页", first/previous, up to navSize page numbers around the current one, next/last.</summary>
        public static string Html(string cssClass, int currPage, int recordCount, int pageCount, int navSize, Func<int, string> link)
        {
            var html = new StringBuilder("<div class=\"" + cssClass + "\">");
            html.AppendFormat("共 {0} 条 第 {1}/{2} 页 ", recordCount, currPage, pageCount);
            Action<int, string> add = (n, text) => html.Append(n == currPage || n < 1 || n > pageCount
                ? "<span>" + text + "</span> " : "<a " + link(n) + ">" + text + "</a> ");
            add(1, "首页");
            add(currPage - 1, "上一页");
            int first = Math.Max(1, Math.Min(currPage - navSize / 2, pageCount - navSize + 1));
            for (int n = first; n < first + navSize && n <= pageCount; n++) add(n, n.ToString());
            add(currPage + 1, "下一页");
            add(pageCount, "末页");
            return html.Append("</div>").ToString();
        }
    }
}

namespace VA.Controls
{
    public class TextBox : PRINENOR.Controls.TextBox { }
    public class SmartDropDownList : PRINENOR.Controls.SmartDropDownList { }
}

namespace VA.Controls.Pager
{
    public class Stlye : PRINENOR.Controls.Pager.Stlye { private Stlye() : base(null) { } }
    public class Creator : PRINENOR.Controls.Pager.Creator { public Creator(PRINENOR.Controls.Pager.Stlye style) : base(style) { } }
    public class AjaxCreator : PRINENOR.Controls.Pager.AjaxCreator { }
}
