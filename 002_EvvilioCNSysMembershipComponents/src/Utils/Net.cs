using System;
using System.Web;
using System.Text.RegularExpressions;

namespace Evvilio.CN.SysMembership.Components.Utils
{
    public class Net
    {
        #region 获得客户端IP

        public static string GetClientIP()
        {
            try
            {
                object obj = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

                string result = null;
                if (obj != null)
                {
                    // Only the first comma-separated entry is kept, with surrounding spaces
                    // trimmed.
                    result = obj.ToString().Split(new char[] { ',' })[0].Trim();
                }

                if (string.IsNullOrEmpty(result))
                {
                    result = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                }

                if (string.IsNullOrEmpty(result))
                {
                    result = HttpContext.Current.Request.UserHostAddress;
                }

                // Only the first non-empty source is validated; if it fails IsIP, later sources
                // are not tried and the loopback value is returned, which also happens for IPv6
                // addresses.
                if (!string.IsNullOrEmpty(result) && IsIP(result))
                {
                    return result;
                }
                else
                {
                    return "127.0.0.1";
                }
            }
            catch
            {
                return "127.0.0.1";
            }
        }

        /// <summary>
        /// 检查IP地址格式
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIP(string ip)
        {
            // Accepts exactly four dot-separated parts, each from 0 to 255, with leading zeros
            // such as 01 or 001 allowed; any other text, including surrounding spaces, is
            // rejected.
            return Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }
        #endregion
    }
}
