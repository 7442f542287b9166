/*
 * Builds the link tag for a theme's common.css stylesheet, which BasePage inserts into the page
 * header when LoadCommonStylesheets is true.
 */
using System.Web.UI;
using System.Text;

using Evvilio.CN.SysMembership.Components.Config;


namespace Evvilio.CN.SysMembership.WebComponents
{
	/// <summary>
	/// Summary description for BasePageHelper.
	/// </summary>
	class BasePageHelper
	{
		public static string GetCommonStylesheetsMustbeLoaded(Theme theme)
		{
			StringBuilder stylesheets=new StringBuilder();
			
			// A leading newline puts the tag on its own header line.
			stylesheets.AppendLine();
			stylesheets.AppendLine(@"<link href=""" + theme.StylesheetsFolder + @"/common.css"" type=""text/css"" rel=""Stylesheet"" />");
			
			return stylesheets.ToString();
		}

	}
}
