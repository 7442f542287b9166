using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Security.Tests
{
    /// <summary>
    /// Runs membership DAL code in an ASP.NET application domain, as the pages do: DBConfig reads
    /// jdingmember.config through HttpContext. The domain is rooted at a copy of the 003 web root's
    /// bin and settings, with this assembly beside them.
    /// </summary>
    public class MembershipHost : MarshalByRefObject
    {
        static MembershipHost instance;

        public static MembershipHost Instance
        {
            get
            {
                if (instance != null) return instance;
                string web = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../003_EvvilioCNSysMembershipWeb/src");
                string root = Path.Combine(Path.GetTempPath(), "security-tests-host");
                Directory.CreateDirectory(Path.Combine(root, "bin"));
                foreach (string dll in Directory.GetFiles(Path.Combine(web, "bin"), "*.dll"))
                    File.Copy(dll, Path.Combine(root, "bin", Path.GetFileName(dll)), true);
                File.Copy(typeof(MembershipHost).Assembly.Location, Path.Combine(root, "bin", "Security.Tests.dll"), true);
                File.Copy(Path.Combine(web, "jdingmember.config"), Path.Combine(root, "jdingmember.config"), true);
                return instance = (MembershipHost)ApplicationHost.CreateApplicationHost(typeof(MembershipHost), "/", root);
            }
        }

        public T Call<T>(Func<string, T> code, string argument)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", "", TextWriter.Null));
            return code(argument);
        }
    }
}
