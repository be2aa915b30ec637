using System.Linq;
using System.Diagnostics;
using System.Reflection;

namespace TaldaLor.IP.Router.Common.Utilities
{
    public static class VersionUtil
    {
        public static string GetProductionVersion()
        {
            return new string(FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion.Reverse().Skip(2).Reverse().ToArray());
        }
    }
}
