/*
 * Empty page class with a single form field and a Page_Load that does nothing.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace SysMembership.Web
{
	/// <summary>
	/// WebForm1 的摘要说明。
	/// </summary>
	public class WebForm1 : Page
	{
	    protected HtmlForm form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
