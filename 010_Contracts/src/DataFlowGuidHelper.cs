using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Contracts.IO;

namespace Contracts
{
    public static class DataFlowGuidHelper
    {
        /// <summary>
        /// Loads the assembly in a throwaway domain, so it is unloaded with that domain afterwards
        /// and the current domain is not changed; returns the lowercased GuidAttribute value, or
        /// null.
        /// </summary>
        public static string GetDataFlowGuid(string full_assembly_path)
        {
            var domain = AppDomain.CreateDomain(Guid.NewGuid().ToString());
            try
            {
                //AppDomain also does not allow you to call LoadFile anymore - reason you care is that LoadFile doesn't lock the file, LoadFrom and LoadFromImage do = resort to CopyTo and LoadFrom
                var checker = CreateInstance(domain);
                var guid = checker.GetGuid(full_assembly_path);
                return guid;
            }
            finally
            {
                // Unload runs even if GetGuid throws, so the domain is not left loaded.
                AppDomain.Unload(domain);
            }
        }

        public static string GetDataFlowGuid(byte[] assembly_bytes)
        {
            var domain = AppDomain.CreateDomain(Guid.NewGuid().ToString());
            try
            {
                var checker = CreateInstance(domain);
                var guid = checker.GetGuid(assembly_bytes);
                return guid;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static GuidChecker CreateInstance(AppDomain domain)
        {
            return (GuidChecker)domain.CreateInstanceFromAndUnwrap(typeof(GuidChecker).Assembly.Location, typeof(GuidChecker).FullName);
        }

        private sealed class GuidChecker : MarshalByRefObject
        {
            public string GetGuid(byte[] assembly_bytes)
            {
                var assembly = Assembly.Load(assembly_bytes);
                return assembly?.GetCustomAttribute<GuidAttribute>()?.Value?.ToLower();
            }

            public string GetGuid(string full_assembly_path)
            {
                var temp_guid = TempPathHelper.Instance.TempFileName;
                try
                {
                    // Loads a temporary copy so the original file is not locked; the copy is
                    // deleted whatever the outcome.
                    File.Copy(full_assembly_path, temp_guid);//Use long path
                    var assembly = Assembly.LoadFrom(temp_guid);
                    return assembly?.GetCustomAttribute<GuidAttribute>()?.Value?.ToLower();
                }
                finally
                {
                    File.SafeDeleteWithRetry(temp_guid);
                }
            }
        }
    }
}
