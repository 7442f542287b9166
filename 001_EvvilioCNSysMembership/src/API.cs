/*
 * Decides whether the current web request may open its page and which buttons on that page may
 * act, by reading the logged-in user's roles and matching the request URL against privilege rows
 * from the membership components. Passport stores a login either in Session keys or in an
 * encrypted cookie ticket, and Authenticate reads it back. Privilege reads roles from that same
 * Session key or cookie, grants administrators everything, then lets common pages through, and
 * finally checks the user's page rows. Page lists, page privileges and button privileges are kept
 * in the ASP.NET application cache under fixed or user-based keys, and SaveAuthInfo clears and
 * reloads that cache. User wraps component lookups of roles, state and employee data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Evvilio.CN.SysMembership.Components;
using System.Web;
using Evvilio.CN.SysMembership.Components.Utils;

namespace Evvilio.CN.SysMembership
{
    /// <summary>
    /// Static entry point for pages: it holds the normalised current URL and nests Privilege,
    /// Passport and User.
    /// </summary>
    public class API
    {
        /// <summary>
        /// Gives the URL that every privilege match uses: RawUrl lower-cased, with its query string
        /// kept, and with the virtual-directory prefix cut off. Example: with ApplicationPath
        /// "/erpsoa", RawUrl "/erpsoa/ERP/A.aspx?id=5" becomes "/erp/a.aspx?id=5".
        /// </summary>
        public static string CurrPageURL
        {
            get
            {
                /*
                 页面URL原始格式：
                 在IIS中将程序部署到一个虚拟目录中，则程序虚拟目录的名称将会在应用程序名称路径中去掉。
                 例如：程序被部署到一个名为：erpsoa的虚拟目录中，则应用程序路径名称为：/erpsoa，Request.RawUrl返回的值
                  为：/erpsoa/ERP/Security/Privilege/Default.aspx；
                 当应用程序部署到根目录下时，应用程序路径名称为：/，是程序根目录，则Request.RawUrl返回的值为：
                  /ERP/Security/Privilege/Default.aspx；
                 而在ASPNETDevelopmentServer的调试服务器中，从打开这个WebForm的URL的角度看：
                 应用程序路径名称为：/，是程序根目录，
                 打开的如果是项目中的WebForm页面，则Request.RawUrl返回的值
                  为：/ERP/Security/Privilege/Default.aspx；
                 打开的如果不是项目中的WebForm页面（被另一个项目中引用的WebForm页面），则Request.RawUrl
                 返回的值为：/SysManage/Menu/Default.aspx；
                 在IIS中将程序部署到根目录下时，不存在”不是项目中的WebForm页面“的情况。
                 由于调试服务器能模拟IIS将程序部署到根目录下的情况
                 （Request.RawUrl返回的值和部署到根目录下时Request.RawUrl返回的值相同），
                 因而这里只考虑程序部署到IIS的虚拟目录中的情况和程序部署到IIS的根目录下两种情况。

                 为了统一程序部署模式，将第一种情况的Request.RawUrl返回值即：/erpsoa/ERP/Security/Privilege/Default.aspx
                 后面的内容变化为：/ERP/Security/Privilege/Default.aspx，这样将这种情况和部署在根目录下的情况即：/ERP/Security/Privilege/Default.aspx
                 统一起来。
                */
                string currRequestPageURL = HttpContext.Current.Request.RawUrl.ToLower();
                string appPath = HttpContext.Current.Request.ApplicationPath;
                /*移除应用程序部署路径部分*/
                if (appPath != "/" && currRequestPageURL.Length > 0)
                {
                    // Only the length of appPath is used, so its casing does not matter, but
                    // RawUrl must start with the application path.
                    currRequestPageURL = currRequestPageURL.Remove(0, appPath.Length);
                }

                return currRequestPageURL;
            }
        }

        /// <summary>
        /// Lower-cases the PageURL column of each common-page row so it compares directly with
        /// CurrPageURL; an empty table gives an empty list.
        /// </summary>
        public static List<string> GetCommonPages()
        {
            List<string> pageURLs = new List<string>();
            DataTable commonPagesTable = CommonPage.GetCommonPageDataList();
            for (int i = 0; i < commonPagesTable.Rows.Count; i++)
            {
                DataRow row_ = commonPagesTable.Rows[i];
                pageURLs.Add(row_["PageURL"].ToString().ToLower());

            }

            return pageURLs;
        }

        /// <summary>
        /// 获取当前请求的页面对应的权限名称
        /// </summary>
        /// <returns></returns>
        public static string GetPrivilegeNameOfPageOfThisPage()
        {
            // Uses the normalised URL so the lookup is the same under root and virtual-directory
            // deployment.
            string currRequestPageURL = CurrPageURL;
            return Privilege.GetPrivilegeNameOfPageByPageURL(currRequestPageURL);
        }

        #region Nested type: Privilege

        public class Privilege
        {
            /// <summary>
            /// Checks in a fixed order: load roles, then the administrator role, then common pages,
            /// then the user's page rows. Administrators get true without isCommonPage being
            /// touched, and common pages set it to true. The code only ever sets isCommonPage to
            /// true, so the caller's starting value survives every other outcome. An AuthType other
            /// than Session or Cookie throws.
            /// </summary>
            public static bool HasAccessPrivilege(Passport.AuthType authType, string userID, ref bool isAdministrator, ref bool isCommonPage)
            {
                HttpContext context = HttpContext.Current;

                string[] userRoles = null;

                /*获取当前登录用户拥有的角色角色名数组*/

                if (authType == API.Passport.AuthType.Session)
                {
                    // On a first visit the roles are loaded from the store and saved comma-joined
                    // but not URL-encoded. The else branch URL-decodes what it reads, which leaves
                    // plain role text unchanged unless it contains '%' or '+'.
                    if (context.Session["UserRoles"] == null)
                    {
                        userRoles = API.User.GetUserRolesToArray(userID);
                        context.Session["UserRoles"] = string.Join(",", userRoles);
                    }
                    else
                        userRoles = HttpUtility.UrlDecode(context.Session["UserRoles"].ToString()).Split(',');
                }
                else if (authType == API.Passport.AuthType.Cookie)
                {
                    // A missing or empty ticket cookie denies access before any role or page
                    // check.
                    HttpCookie cookie = context.Request.Cookies["Cyravel.com.SysMembership"];
                    if (cookie == null || string.IsNullOrEmpty(cookie.Value))
                        return false;
                    // Only fields 0 (user) and 2 (encoded roles) of the ticket are used here.
                    // userID is replaced by the ticket's user, so the page-privilege cache key
                    // below comes from the cookie and not from the argument.
                    string ticket = SecurityHelper.Decrypt(cookie.Value);
                    //用户编号+"|"+员工编号+"|"+角色名称字符串（多个角色用,分割）+"|"+客户端IP+"|"+登录时间
                    string[] authInfo = ticket.Split('|');
                    userID = authInfo[0];
                    userRoles = HttpUtility.UrlDecode(authInfo[2]).Split(',');
                }
                else
                {
                    throw new Exception("未知的AuthType值：" + authType);
                }

                /*判断是不是虚拟管理员*/
                isAdministrator = false;
                // Compares case-insensitively against "administrators" and scans every role; one
                // match is enough.
                foreach (string item_roleName in userRoles)
                {
                    if (item_roleName.ToLower() == "administrators".ToLower())
                        isAdministrator = true;
                }
                if (isAdministrator)
                    return true;

                /*判断当前页面公共页面*/

                //当前请求的页面URL地址
                string currRequestPageURL = CurrPageURL;

                /*判断当前页面是不是公共页面。公共页面一般存放：无用户身份登录验证页面、公共用户管理页面*/

                List<string> commonPages = null;
                // The common-page list is shared by all users under one key. It is inserted with
                // no expiry argument, so it stays until it is removed, for example by
                // LoadUserPrivilegesOfPage, or until the cache evicts it.
                const string commonPagesCacheKey_ = "SYSMEMBERSHIP_COMMONPAGES";

                if (context.Cache[commonPagesCacheKey_] != null)
                    commonPages = (List<string>)context.Cache[commonPagesCacheKey_];
                else
                {
                    commonPages = API.GetCommonPages();
                    context.Cache.Insert(commonPagesCacheKey_, commonPages);
                }

                foreach (string item_pageURL in commonPages)
                {
                    // Matches by prefix, so a common entry "/login" admits "/login.aspx?r=1" and
                    // also "/loginhelp.aspx".
                    if (currRequestPageURL.StartsWith(item_pageURL) == true)
                    {
                        isCommonPage = true;
                        return true;
                    }
                }

                /*判断当前登录用户是否具有访问当前页面的权限*/

                //判断用户是否有权限访问当前页面
                bool hasPerForPage_ = false;
                DataTable privilegeForPage = null;
                // The user ID is upper-cased so "abc" and "ABC" share one cached privilege table.
                string cacheKey_ = "SYSMEMBERSHIP_PRIVILEGES_" + userID.ToUpper();

                if (context.Cache[cacheKey_] != null)
                    privilegeForPage = (DataTable)context.Cache[cacheKey_];
                else
                {
                    privilegeForPage = GetUserPrivilegesOfPage(userID);
                    context.Cache.Insert(cacheKey_, privilegeForPage);
                }

                // Each PageURL is lower-cased and matched by prefix in the same way as common
                // pages, and the first hit stops the scan. An empty table means no access.
                for (int i = 0; i < privilegeForPage.Rows.Count; i++)
                {
                    DataRow row_ = privilegeForPage.Rows[i];
                    string pageURL_ = row_["PageURL"].ToString().ToLower();
                    if (currRequestPageURL.StartsWith(pageURL_) == true)
                    {
                        hasPerForPage_ = true;
                        break;
                    }
                }

                if (hasPerForPage_)
                    return true;
                else
                    return false;
            }

            // 用户当前页面权限不足—操作权限控制
            public static void ApplyBtnExecutePrivilege(string userID, System.Web.UI.Page page)
            {
                // Reads roles only from Session, whatever AuthType the login used. Administrators
                // leave the page untouched. For other users the button rows for this user and URL
                // are fetched or taken from the cache, and applied to every control on the page.
                HttpContext context = HttpContext.Current;

                string[] userRoles = null;
                if (context.Session["UserRoles"] == null)
                {
                    userRoles = API.User.GetUserRolesToArray(userID);
                    context.Session["UserRoles"] = string.Join(",", userRoles);
                }
                else
                    userRoles = HttpUtility.UrlDecode(context.Session["UserRoles"].ToString()).Split(',');

                bool isAdministrator = false;
                foreach (var item_roleName in userRoles)
                {
                    if (item_roleName.ToLower() == "administrators".ToLower())
                        isAdministrator = true;
                }
                if (isAdministrator)
                    return;

                //当前请求的页面URL地址
                string currRequestPageURL = CurrPageURL;

                var hasOprPrivilege = false;
                DataTable oprPrivileges = null;

                // The key holds the full normalised URL, query string included, so "/a.aspx?id=1"
                // and "/a.aspx?id=2" are cached separately.
                string cacheKey_ = "SYSMEMBERSHIP_OPRS_" + userID.ToUpper() + "_" + currRequestPageURL;

                if (context.Cache[cacheKey_] != null)
                    oprPrivileges = (DataTable)context.Cache[cacheKey_];
                else
                {
                    oprPrivileges = GetUserPrivilegesOfBtnByPage(userID, currRequestPageURL);
                    context.Cache.Insert(cacheKey_, oprPrivileges);
                }

                // With zero rows, hasOprPrivilege stays false, and SetOprControlState then blocks
                // every Button and ImageButton on the page.
                if (oprPrivileges.Rows.Count > 0)
                    hasOprPrivilege = true;

                SetOprControlState(page, hasOprPrivilege, oprPrivileges);
            }


            /// <summary>
            /// Walks the control tree depth-first through recursion, visiting each child of a
            /// container after its own checks. The GetType equality test means only exact Button
            /// and ImageButton types are handled, so subclasses count as other controls but are
            /// still walked. A button is allowed when its ID equals a BtnID case-insensitively.
            /// Otherwise all its attributes are cleared and an onclick is added that shows an alert
            /// and returns false, which cancels the client-side click.
            /// </summary>
            private static void SetOprControlState(System.Web.UI.Control control, bool hasOprs, DataTable oprs)
            {
                foreach (System.Web.UI.Control con in control.Controls)
                {
                    int controlType = 0;    //0：其他控件、1：按钮控件、2：图片按钮控件
                    if (con.GetType() == typeof(System.Web.UI.WebControls.Button))
                        controlType = 1;
                    if (con.GetType() == typeof(System.Web.UI.WebControls.ImageButton))
                        controlType = 2;

                    if (controlType == 1)
                    {
                        System.Web.UI.WebControls.Button btn = (System.Web.UI.WebControls.Button)con;
                        if (hasOprs == false)
                        {
                            // Clear removes every custom attribute of the button, not only an
                            // existing onclick.
                            btn.Attributes.Clear();
                            btn.Attributes.Add("onclick", "alert('您没有执行该操作的权限！');return false;");
                        }
                        else
                        {
                            /*判断是否有权限*/
                            bool hasOpr_ = false;

                            for (int i = 0; i < oprs.Rows.Count; i++)
                            {
                                DataRow row_ = oprs.Rows[i];
                                string btnID_ = row_["BtnID"].ToString().ToLower();
                                if (btn.ID.ToLower().Equals(btnID_))
                                {
                                    hasOpr_ = true;
                                    break;
                                }
                            }

                            if (hasOpr_)
                                btn.Enabled = true;     //备注：按钮有禁用属性和显示样式，上面的判断只是单纯的禁用按钮。
                            else
                            {
                                btn.Attributes.Clear();
                                btn.Attributes.Add("onclick", "alert('您没有执行该操作的权限！');return false;");
                            }
                        }
                    }
                    if (controlType == 2)
                    {
                        System.Web.UI.WebControls.ImageButton ib = (System.Web.UI.WebControls.ImageButton)con;
                        // Same rules as the Button branch, applied to ImageButton.
                        if (hasOprs == false)
                        {
                            ib.Attributes.Clear();
                            ib.Attributes.Add("onclick", "alert('您没有执行该操作的权限！');return false;");
                        }
                        else
                        {
                            /*判断是否有权限*/
                            bool hasOpr_ = false;

                            for (int i = 0; i < oprs.Rows.Count; i++)
                            {
                                DataRow row_ = oprs.Rows[i];
                                string btnID_ = row_["BtnID"].ToString().ToLower();
                                if (ib.ID.ToLower().Equals(btnID_))
                                {
                                    hasOpr_ = true;
                                    break;
                                }
                            }

                            if (hasOpr_)
                                ib.Enabled = true;
                            else
                            {
                                ib.Attributes.Clear();
                                ib.Attributes.Add("onclick", "alert('您没有执行该操作的权限！');return false;");
                            }
                        }

                    }

                    //递归迭代子控件即容器内的控件
                    SetOprControlState(con, hasOprs, oprs);
                }
            }

            public static DataTable GetUserModules(string userID)
            {
                return SysMembership.Components.User.GetUserModules(userID);
            }

            public static DataTable GetUserPrivilegesOfNode(string userID)
            {
                return SysMembership.Components.User.GetUserPrivilegesOfNode(userID);
            }

            /// <summary>
            /// Rows must carry a PageURL column, because HasAccessPrivilege reads it and caches
            /// this table per user.
            /// </summary>
            public static DataTable GetUserPrivilegesOfPage(string userID)
            {
                return SysMembership.Components.User.GetUserPrivilegesOfPage(userID);
            }

            /// <summary>
            /// Rows must carry a BtnID column, because SetOprControlState matches control IDs
            /// against it.
            /// </summary>
            public static DataTable GetUserPrivilegesOfBtnByPage(string userID, string pageURL)
            {
                return SysMembership.Components.User.GetUserPrivilegesOfBtnByPage(userID, pageURL);
            }

            public static string GetPrivilegeNameOfPageByPageURL(string pageURL)
            {
                return SysMembership.Components.Privilege.GetPrivilegeNameOfPageByPageURL(pageURL);
            }

            internal static void LoadUserPrivilegesOfPage(string userID)
            {
                HttpContext context = HttpContext.Current;
                // The privileges are fetched before the cache is cleared, so a failing lookup
                // throws with the cache still intact.
                DataTable privilegeForPage = GetUserPrivilegesOfPage(userID);
                //移除已经放入Cache中的全部缓存
                var iterator = context.Cache.GetEnumerator();
                string key_;
                while (iterator.MoveNext())
                {
                    key_ = iterator.Key.ToString();
                    if (context.Cache[key_] != null)
                        context.Cache.Remove(key_);
                }

                // Stores only this user's page privileges under the same upper-cased key that
                // HasAccessPrivilege reads.
                string cacheKey_ = "SYSMEMBERSHIP_PRIVILEGES_" + userID.ToUpper();
                HttpContext.Current.Cache.Insert(cacheKey_, privilegeForPage);
            }

            /// <summary>
            /// 获取用户所有权限
            /// </summary>
            /// <param name="userID"></param>
            private static DataTable GetUserAllPrivileges(string userID)
            {
                return SysMembership.Components.User.GetUserAllPrivileges(userID);
            }

            #region 全局数据权限

            /// <summary>
            /// 判断当前用户是否拥有全局数据的查看权限。
            /// </summary>
            public static bool HasGlobalDataPrivs(string userID)
            {
                // Roles come straight from the store, not from Session or the cookie, so a role
                // change takes effect at once; administrators are granted without asking the
                // component.
                string[] userRolesStrings = API.User.GetUserRolesToArray(userID);

                //判断用户是否是系统虚拟管理员角色，系统虚拟管理员具有全局数据权限
                bool isAdministrator = false;
                foreach (string item_roleName in userRolesStrings)
                {
                    if (item_roleName.ToLower() == "administrators".ToLower())
                        isAdministrator = true;
                }
                if (isAdministrator)
                    return true;

                return SysMembership.Components.User.HasGlobalDataPrivs(userID);
            }
            #endregion
        }

        #endregion

        #region Nested type: Passport

        public class Passport
        {
            /// <summary>
            /// OnlySession and OnlyCookies carry the same values as Session and Cookie, so they
            /// pass the same == checks.
            /// </summary>
            public enum AuthType { Session = 1, Cookie = 2, OnlySession = Session, OnlyCookies = Cookie }

            public static void SaveAuthInfo(string userID)
            {
                // Cookie mode with the 1900-01-01 marker, which sets no Expires value on the
                // cookie.
                SaveAuthInfo(API.Passport.AuthType.Cookie, userID, new DateTime(1900, 1, 1));
            }

            /// <summary>
            /// Throws on a null or empty userID before any lookup. Roles and employee number are
            /// read from the store for both modes. Each successful branch ends with
            /// LoadUserPrivilegesOfPage, which clears the whole application cache.
            /// </summary>
            public static void SaveAuthInfo(AuthType authType, string userID, System.DateTime expireDateTime)
            {
                if (string.IsNullOrEmpty(userID))
                    throw new Exception("参数[userID]的值不能为空或null.");

                string[] roleArray = API.User.GetUserRolesToArray(userID);
                string employeeNO = API.User.GetUserEmployeeNo(userID);

                HttpContext context = HttpContext.Current;

                if (authType == API.Passport.AuthType.Session)
                {
                    /*
                     * 通过Session保存的认证信息在浏览器进程被关闭时被清除。
                     * 通过授权访问后，会将用户的认证信息保存到客户端的Cookie用于以后认证访问时自动授权。
                     * 在退出系统时，会清除服务端的Session中的认证信息，而认证信息在客户端的Cookie则不受服务端影响，所以还保留在客户端的Cookie中。如果不清除客户端保留的认证信息，则用户退出系统访问登录页面时，将会自动登录。
                     * 
                     * 拥有某权限的角色可能是一个实际的角色，也可能是一个虚拟的角色（虚拟角色是为了给拥有某种权限的用户批量授权而存在的一个角色）。当前系统中的虚拟管理员角色和业务员角色都是不固定的可能存在的虚拟角色，这两种虚拟角色的定义是完全可定制的，比如在业务场景中有一个虚拟角色叫”销售经理“，如果需要将当前系统中的某些收款业务、货物订单处理业务、采购业务的权限批量赋予给当前系统中的所有拥有销售经理角色的员工，那么完全可以在维护用户权限时将”销售经理“这个角色设置为拥有这几个业务的权限，这样拥有销售经理角色的人员就自动具有这几个业务的权限，而且当角色的权限发生变化时，每个具有角色身份的用户不需要重新登录角色的所拥有的权限自动被加载到当前登录用户的授权信息中。
                     */

                    context.Session["UserID"] = userID;
                    context.Session["EmployeeNo"] = employeeNO;
                    // UrlEncode turns each comma into "%2c", and readers URL-decode before
                    // splitting to get the separate roles back.
                    context.Session["UserRoles"] = HttpUtility.UrlEncode(string.Join(",", roleArray));
                }
                else if (authType == API.Passport.AuthType.Cookie)
                {
                    /*
                      浏览器的Cookie是按服务器域而存储的，同一服务器上获得的Cookie
                      在同服务器下的不同Web应用程序（相同域名，不同的端口）中并不能共享获取，也不会混用。
                    */

                    /*
                     * 通过Cookie保存的认证信息会被保存到客户端的Cookie中，除非这个Cookie过期。
                     * 通过授权访问后，会将用户的认证信息保存到客户端的Cookie用于以后认证访问时自动授权。
                     * 需要登录才能访问系统时，先检测Cookie，如果Cookie不存在则触发登录操作；如果存在且没有过期，则根据用户名进行用户授权验证，
                     *   如果经过授权可以访问则直接跳转到授权访问页面，不需要重新登录。
                     * 在退出系统时，会清除服务端的Session中的认证信息，而认证信息在客户端的Cookie则不受服务端影响，所以还保留在客户端的Cookie中。如果不清除客户端保留的认证信息，则用户退出系统访问登录页面时，将会自动登录。
                     */
                    string clientIP = Net.GetClientIP();
                    // Invariant culture with minute precision, so that DateTime.Parse in
                    // Authenticate can read the value back.
                    string loginDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    // Encoding the roles also encodes any '|' in a role name, which keeps the five
                    // '|'-separated ticket fields in order, for example "u1|E01|a%2cb|ip|time".
                    string userRoleString = HttpUtility.UrlEncode(string.Join(",", roleArray));
                    string ticket = userID + "|" + employeeNO + "|" + userRoleString + "|" + clientIP + "|" + loginDateTime;
                    string authTicket = SecurityHelper.Encrypt(ticket);
                    var cookie = new HttpCookie("Cyravel.com.SysMembership", authTicket);
                    // 1900-01-01 (see SaveAuthInfo(userID)) leaves it a browser-session cookie.
                    if (expireDateTime > new DateTime(1900, 1, 1))
                        cookie.Expires = expireDateTime;
                    context.Response.Cookies.Add(cookie);
                }
                else
                {
                    throw new Exception("未知的AuthType值：" + authType);
                }

                /*将用户有权限访问的页面权限加入到缓存*/
                API.Privilege.LoadUserPrivilegesOfPage(userID);
            }


            public static bool Authenticate(ref string userID, ref string employeeNo, ref string userRoleString)
            {
                return Authenticate(API.Passport.AuthType.Cookie, ref userID, ref employeeNo, ref userRoleString);
            }

            /// <summary>
            /// Resets userID and employeeNo at the start, so a false result leaves them empty;
            /// userRoleString is not reset. Session mode needs the UserID key. Cookie mode decrypts
            /// the ticket and rejects it when the client IP differs from the login IP or when more
            /// than 7 days have passed. An unknown AuthType throws.
            /// </summary>
            public static bool Authenticate(AuthType authType, ref string userID, ref string employeeNo, ref string userRoleString)
            {
                userID = string.Empty;
                employeeNo = string.Empty;

                var context = HttpContext.Current;

                if (authType == API.Passport.AuthType.Session)
                {
                    if (context.Session["UserID"] == null)
                        return false;

                    userID = context.Session["UserID"].ToString();
                    employeeNo = context.Session["EmployeeNo"].ToString();

                    string[] userRoles = null;

                    if (context.Session["UserRoles"] == null)
                    {
                        userRoles = API.User.GetUserRolesToArray(userID);
                        userRoleString = string.Join(",", userRoles);
                        // Stored here unencoded, the same as in HasAccessPrivilege's first-visit
                        // path.
                        context.Session["UserRoles"] = userRoleString;
                    }
                    else
                    {
                        userRoleString = HttpUtility.UrlDecode(context.Session["UserRoles"].ToString());
                    }

                }
                else if (authType == API.Passport.AuthType.Cookie)
                {
                    var cookie = context.Request.Cookies["Cyravel.com.SysMembership"];
                    if (cookie == null || string.IsNullOrEmpty(cookie.Value))
                        return false;

                    string loginDateTimeString = string.Empty;
                    string loginClientIP = string.Empty;

                    string ticket = SecurityHelper.Decrypt(cookie.Value);
                    //用户编号+"|"+员工编号+"|"+角色名称字符串（多个角色用,分割）+"|"+客户端IP+"|"+登录时间
                    string[] authInfo = ticket.Split('|');
                    userID = authInfo[0];
                    employeeNo = authInfo[1];
                    userRoleString = HttpUtility.UrlDecode(authInfo[2]);
                    loginClientIP = authInfo[3];
                    loginDateTimeString = authInfo[4];

                    string clientIP = Net.GetClientIP();
                    if (clientIP != loginClientIP)
                        return false;
                    // Parsed with the current culture, while SaveAuthInfo wrote it with the
                    // invariant culture.
                    var loginDateTime = System.DateTime.Parse(loginDateTimeString);
                    var now = System.DateTime.Now;
                    // Measured against local Now: a login 7 days and 1 minute ago gives TotalDays
                    // of about 7.0007 and is rejected, even if the cookie itself has a later
                    // Expires.
                    if ((now - loginDateTime).TotalDays > 7)
                        return false;
                }
                else
                {
                    throw new Exception("未知的AuthType值：" + authType);
                }

                return true;
            }

            public static void Logout()
            {
                Logout(API.Passport.AuthType.Cookie);
            }

            /// <summary>
            /// Session mode clears the three login keys; the cached privileges stay in place.
            /// Cookie mode sends the request's cookie back already expired. An unknown AuthType
            /// does nothing and does not throw.
            /// </summary>
            public static void Logout(AuthType authType)
            {
                var context = HttpContext.Current;
                if (authType == API.Passport.AuthType.Session)
                {
                    context.Session["UserID"] = null;
                    context.Session["UserRoles"] = null;
                    context.Session["EmployeeNo"] = null;
                }
                else if (authType == API.Passport.AuthType.Cookie)
                {
                    HttpCookie cookie = context.Request.Cookies["Cyravel.com.SysMembership"];
                    // With no ticket cookie in the request, nothing is sent back.
                    if (cookie != null)
                    {
                        cookie.Expires = System.DateTime.Now; //*这样设置可以在客户端删除Cookie(实际还是拿了一个过期的cookie替换掉了客户端的cookie,从而达到了证删除的目的)
                        context.Response.Cookies.Add(cookie);
                    }
                }
            }
        }

        #endregion

        #region Nested type: User

        public class User
        {
            public static string GetUserEmployeeNo(string userID)
            {
                // Reads the EmployeeNo property of the component's user record; this value goes
                // into both the Session key and the cookie ticket.
                return SysMembership.Components.User.GetUserInfo(userID).EmployeeNo;
            }

            public static bool CheckUserIDAndPassword(string userID, string password)
            {
                return SysMembership.Components.User.CheckUserIDAndPassword(userID, password);
            }

            public static void GetUserState(string userID, out string userState)
            {
                // The state comes back through the out parameter, filled by the component.
                SysMembership.Components.User.GetUserState(userID, out userState);
            }

            public static bool UserExists(string userID)
            {
                return SysMembership.Components.User.UserExists(userID);
            }

            public static DataTable GetUserRoles(string userID)
            {
                return SysMembership.Components.User.GetUserRoles(userID);
            }

            /// <summary>
            /// Keeps the store's row order and reads the RoleName column. With no roles it returns
            /// an empty array, which callers join to "". Splitting "" on ',' gives one empty role,
            /// so the administrator check finds no match.
            /// </summary>
            public static string[] GetUserRolesToArray(string userID)
            {
                List<string> roles = new List<string>();
                DataTable dt = User.GetUserRoles(userID);

                foreach (DataRow row in dt.Rows)
                {
                    roles.Add(row["RoleName"].ToString());
                }
                return roles.ToArray();
            }

            public static string GetUserRolesToString(string userID)
            {
                // Comma-joined without URL encoding, unlike the value SaveAuthInfo stores.
                return string.Join(",", GetUserRolesToArray(userID));
            }

            /// <summary>
            /// 获取用户有权登录的店铺列表
            /// </summary>
            /// <param name="userID"></param>
            /// <returns></returns>
            public static DataTable GetUserCanLoginShops(string userID)
            {
                return SysMembership.Components.User.GetUserCanLoginShops(userID);
            }
        }
        #endregion
    }
}
