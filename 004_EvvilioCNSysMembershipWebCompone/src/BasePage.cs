using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evvilio.CN.SysMembership.Components.Config;
using static Evvilio.CN.SysMembership.API;
using Privilege = Evvilio.CN.SysMembership.API.Privilege;
using Evvilio.CN.SysMembership.Components;


namespace Evvilio.CN.SysMembership.WebComponents
{
	/// <summary>
	/// BasePage 的摘要说明。
	/// </summary>
	public class BasePage : System.Web.UI.Page
	{
		protected Evvilio.CN.SysMembership.Components.Config.Theme AppTheme;
		protected SiteConfig siteConfig;
		protected HttpContext context=HttpContext.Current;

		
		/// <summary>
		/// 当前用户角色是否系统管理员
		/// </summary>
		public bool isAdministrator;


		/// <summary>
		/// 当前用户角色是否有访问该Page的权限
		/// </summary>
		public bool canAccessThisPage;


		/// <summary>
		/// 当前页面是否通用页面
		/// </summary>
		public bool isCommonPage;
		
		
		public string userID;
		public string employeeNo;
		public string userRoleString;
		
		
		/// <summary>
		/// Derived pages override this to return false to skip inserting the theme's common.css
		/// link into the header.
		/// </summary>
		protected virtual bool LoadCommonStylesheets
		{ get { return true; } }
		
		
		/// <summary>
		/// 获取应用程序内部物理路径
		/// </summary>
		/// <returns></returns>
		public string GetAppPhyPath()
		{
			string AppPath;

			// PhysicalApplicationPath may lack a trailing backslash; it is added so file names can
			// be appended directly, as with web.config below.
			AppPath=this.Context.Request.PhysicalApplicationPath;
			if(!AppPath.EndsWith("\\"))
				AppPath=AppPath+"\\";
			return AppPath;
		}
		
		
		/// <summary>
		/// 回发验证
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Page_PreRender1(object sender,EventArgs e)
		{
		}
		
		
		
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			
			// Records which source signed the visitor in, because the privilege check is told
			// whether the cookie or the session was used.
			Passport.AuthType authType=Passport.AuthType.OnlyCookies;
			if(!Passport.Authenticate(Passport.AuthType.OnlyCookies,
				ref userID,
				ref employeeNo,
				ref userRoleString))
			{
				// The session is tried only when the cookie check fails.
				if(!Passport.Authenticate(Passport.AuthType.OnlySession,
					ref userID,
					ref employeeNo,
					ref userRoleString))
				{
					// The visitor is sent to the membership's sign-in page, which comes back here.
					this.Response.Redirect("/Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(this.Request.RawUrl), false);
					this.Response.Write("登录后才能访问该页面！");
					// Response.End stops the request here, so nothing below runs for a visitor who
					// is not signed in.
					this.Response.End();
				}
				else
				{
					authType=Passport.AuthType.OnlySession;
				}
			}
				
			// The same ref pattern fills isAdministrator and isCommonPage for use by derived
			// pages.
			if(!Privilege.HasAccessPrivilege(authType,
				userID,
				ref isAdministrator,
				ref isCommonPage))
			{
				this.Response.Write("您没有访问该页面的权限！");
				this.Response.End();
			}
			
			//页面登录判断
			this.canAccessThisPage=true;
			
			// Button privileges are applied on every page but the common ones; the call leaves
			// an administrator's buttons as they are.
			if(!isCommonPage)
				Privilege.ApplyBtnExecutePrivilege(userID,this);
			
			//Construct HTML Element
			this.AppTheme=ThemeConfig.CurrentTheme;
			
			// One SiteConfig is shared through the application cache by all requests. The
			// web.config dependency evicts it when that file changes, so the next request builds a
			// fresh one.
			siteConfig=(SiteConfig)this.Cache["SiteConfig_SysMembership"];
			if(siteConfig==null)
			{
				siteConfig=new SiteConfig();
				this.Cache.Insert("SiteConfig_SysMembership",siteConfig,
					new System.Web.Caching.CacheDependency(GetAppPhyPath()+@"web.config"));
			}


		}
		
		
		
		/// <summary>
		/// OnLoad 事件添加 HTML元素
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// Runs before base.OnLoad, so the page's own Load handlers already see the combined
			// title.
			RegisterHtmlMetas();
			
			base.OnLoad (e);
		}
		
		
		
		
		/// <summary>
		/// 输出HTML代码头部 title等元素
		/// </summary>
		private void RegisterHtmlMetas()
		{
			Literal ltlCommonStyleSheets;
			
			if(!this.Page.IsPostBack)
			{
				//Page Title
				try
				{
					// Expects the first header control to be a Literal holding the bare page
					// title. Otherwise the cast throws, the empty catch skips it, and the header
					// stays unchanged.
					Literal ltlPageTitle=(Literal)this.Page.Header.Controls[0];
					string literalPageTitle=ltlPageTitle.Text;
					
					// For example, "Login" and a site name of "Staff" give "Login - Staff".
					this.Page.Title=literalPageTitle + " - " + this.siteConfig.WebSiteName;
					ltlPageTitle.Text="<title>" + Page.Title +"</title>";
					
					//关键字
					ltlPageTitle.Text+="\n";
					ltlPageTitle.Text+="<meta name=\"keywords\" content=\"" + this.siteConfig.WebSiteKeyWords + "\" />";
					
					//详细说明
					ltlPageTitle.Text+="\n";
					ltlPageTitle.Text+="<meta name=\"description\" content=\"" + this.siteConfig.WebSiteDescription + "\" />";
					
					//本页加载通用的样式表
					ltlPageTitle.Text+="\n";
				}
				catch
				{
				}
			}
			
			
			//Commom Theme StylesheetsFolder must always be loaded
			if(this.LoadCommonStylesheets)
			{
				try
				{
					ltlCommonStyleSheets=new Literal();
					ltlCommonStyleSheets.Text=BasePageHelper.GetCommonStylesheetsMustbeLoaded(this.AppTheme);
					
					//将StyleSheet插入HEADER
					this.Page.Header.Controls.AddAt(Math.Min(1,this.Page.Header.Controls.Count),ltlCommonStyleSheets);
				}
				catch
				{
				}
			}
			
		}

		
		protected void ResetControl()
		{
		}

		
		/// <summary>
		/// 图片 ImagesFolderName
		/// </summary>
		protected string AppImagesFolder
		{
			get{return AppTheme.ImagesFolder;}
		}


		/// <summary>
		/// 取得图片相对URL
		/// </summary>
		/// <param name="img"></param>
		/// <returns></returns>
		protected string GetAppImagesPath(string img)
		{
			return AppImagesFolder+"/"+img;
		}


		/// <summary>
		/// 快捷使用图片(Src)
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		public string AttachImage(string image)
		{
			// The attribute text is inserted as given, for example "alt='x' width='16'".
			return "<img src='" + AppImagesFolder + "/" + image +"' border='0' />";
		}


		/// <summary>
		/// 快捷使用图片(Src 及其他属性)
		/// </summary>
		/// <param name="image"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public string AttachImage(string image,string attribute)
		{
			return "<img src='" + AppImagesFolder + "/" + image+ "' border='0' " + attribute + " />"; 
		}
	}
}
