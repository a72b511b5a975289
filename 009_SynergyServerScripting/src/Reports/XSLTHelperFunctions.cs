using System.IO;
using System.Reflection;

namespace SynergyServerScripting.Reports
{
    /// <summary>
    /// Extension object handed to report XSLTs under the Synergy functions namespace.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class XSLTHelperFunctions
    {
        /// <summary>
        /// Folder of the scripting assembly; the transform runs with it as the working directory.
        /// </summary>
        public string AssemblyPath
        {
            get { return Path.GetDirectoryName(typeof(XSLTHelperFunctions).Assembly.Location); }
        }
    }
}
