/*
 * Builds an instance of T inside a separate AppDomain by trying up to four application base
 * locations in turn: the default setup, the entry assembly's folder, the executing assembly's
 * folder and the current directory. Each attempt creates a new domain in _domain, and a failed
 * attempt unloads it through Dispose before the next attempt starts. An attempt succeeds only when
 * the created object is a T and its ContractTest call does not throw. If every attempt fails, the
 * constructor throws one exception that joins all four error texts. AssemblyResolver is a
 * cross-domain object that, once Run is called, answers assembly lookups from a stored folder and
 * then from the domain's base directory.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using Contracts.Data;
using Contracts.IO;
using LogLevel = Contracts.Data.LogLevel;
using Path = Contracts.IO.Path;

namespace Contracts
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AppDomainLoader<T> : IDisposable where T : IInterAppDomainClass
    {
        /// <summary>
        /// Receives the debug message for each load attempt and any error from Dispose.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Holds only the most recently created domain; each GetInstance call overwrites it, and
        /// Dispose unloads whichever domain it holds at that moment.
        /// </summary>
        private AppDomain _domain;

        /// <summary>
        /// Set only by a successful GetInstance, after ContractTest has passed, so a constructed
        /// loader always has it assigned.
        /// </summary>
        public T Instance { get; private set; }
        
        /// <summary>
        /// The attempts run in a fixed order and stop at the first success; later locations are
        /// used only when every earlier one failed.
        /// </summary>
        public AppDomainLoader(ILogger logger)
        {
            _logger = logger;

            //Some Windows services fail to load themselves into the default domain - we do fallback loading so they can start properly
            var default_domain_error = string.Empty;
            var entry_domain_error = string.Empty;
            var exe_domain_error = string.Empty;
            var base_domain_error = string.Empty;

            //First try to load from the default location
            if (GetInstance(null, out default_domain_error))
                return;
            
            // The failed domain is unloaded here because the next GetInstance replaces _domain,
            // after which nothing would refer to it.
            Dispose();

            //If we can't find it and are running in Pickup, we will load from Pickup's location here
            var entryLocation = GetEntryLocation();
            // GetEntryLocation returns null when there is no entry assembly or it has no location,
            // and this attempt is then skipped.
            if (entryLocation != null)
            {
                if (GetInstance(entryLocation, out entry_domain_error))
                    return;

                Dispose();
            }
            //IPC service has dep on Contracts. Since that doesn't get loaded from the Pickup location it will try (and fail) to get from its current executing location (which will be a base directory)
            var exeLocation = GetExecutingLocation();
            if (exeLocation != null)
            {
                if (GetInstance(exeLocation, out exe_domain_error))
                    return;

                Dispose();
            }

            //Some services do not have a working directory set to the bin folder by default ... so attempt to load it from the current directory 
            var currentDirectory = Environment.CurrentDirectory;
            // The current directory is tried last, and its error text is the fourth part of the
            // exception message.
            if (GetInstance(currentDirectory, out base_domain_error))
                return;

            //if we make it here that means we are failing to load from the AppDomain
            Dispose();
            // The message lists the default, entry, executable and current-directory errors in
            // that order, separated by blank lines; a skipped location adds an empty part.
            throw new Exception("AppDomainLoader<" + TypeName + "> creation failed with errors - " + default_domain_error + "\n\n" + entry_domain_error + "\n\n" + exe_domain_error + "\n\n" + base_domain_error);
        }

        private string TypeName => typeof(T).Name;

        /// <summary>
        /// The first unload failure triggers a forced collection, a one-second wait and one retry;
        /// a second failure is logged at Error level instead of being thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                AppDomain.Unload(_domain);
            }
            catch
            {
                GC.Collect();
                System.Threading.Thread.Sleep(1000);
                try
                {
                    AppDomain.Unload(_domain);
                }
                catch (Exception e)
                {
                    _logger.LogMessage("Dispose failed with error: " + e.Message + " " + e.StackTrace, LogLevel.Error);
                }
            }
        }

        private string GetEntryLocation()
        {
            var location = Assembly.GetEntryAssembly()?.Location;
            if (location == null)
                return null;
            return Path.GetDirectoryName(location);
        }

        private string GetExecutingLocation()
        {
            var location = Assembly.GetExecutingAssembly()?.Location;
            if (location == null)
                return null;
            return Path.GetDirectoryName(location);
        }

        /// <summary>
        /// A null root creates a domain from only a name; any other root becomes the new domain's
        /// ApplicationBase, with the current domain's evidence. The object is created through
        /// CreateInstanceAndUnwrap in the first case and CreateInstanceFromAndUnwrap in the second,
        /// both from T's assembly location and full type name.
        /// </summary>
        private bool GetInstance(string program_root_directory, out string error)
        {
            _logger.LogMessage("Loading dlls from " + program_root_directory + "...", LogLevel.Debug);
            // A new GUID gives each attempt's domain its own friendly name.
            var domain_id = Guid.NewGuid().ToString();
            if (program_root_directory == null)
                _domain = AppDomain.CreateDomain(domain_id);
            else
            {
                var setup = new AppDomainSetup();
                setup.ApplicationBase = program_root_directory;
                _domain = AppDomain.CreateDomain(domain_id, AppDomain.CurrentDomain.Evidence, setup);
            }

            // Domain creation above is outside this try, so an exception from CreateDomain leaves
            // the constructor directly instead of becoming an error text.
            try
            {
                object instance;
                if (program_root_directory == null)
                    instance = _domain.CreateInstanceAndUnwrap(typeof(T).Assembly.Location, typeof(T).FullName);
                else
                    instance = _domain.CreateInstanceFromAndUnwrap(typeof(T).Assembly.Location, typeof(T).FullName);
                if (instance is T)
                {
                    var handler = (T)instance;
                    try
                    {
                        // ContractTest is called with a fresh EntityID as a check that the object
                        // answers across the domain boundary; if it throws, the attempt fails with
                        // that message.
                        handler.ContractTest(new EntityID());
                    }
                    catch (Exception e)
                    {
                        error = "GetInstance " + program_root_directory + " failed - an error occured while running ContractTest - " + e.Message + ".";
                        return false;
                    }
                    Instance = handler;
                    error = null;
                    return true;
                }
                else
                {
                    error = "GetInstance " + program_root_directory + " failed - the " + TypeName + " dll could not be loaded.";
                    return false;
                }
            }
            catch (Exception e)
            {
                error = "GetInstance " + program_root_directory + " failed with an unexpected error - " + e.Message;
                return false;
            }
        }
    }

    /// <summary>
    /// Meant to run inside a domain as a MarshalByRefObject; after Run it serves AssemblyResolve
    /// events for the domain it lives in.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class AssemblyResolver : MarshalByRefObject
    {
        /// <summary>
        /// Static, so all resolvers in one domain share it and the last Run call decides the folder
        /// searched first.
        /// </summary>
        private static string _private_bin_path;

        /// <summary>
        /// Each call adds another AssemblyResolve subscription, so repeated calls in one domain
        /// register the handler more than once.
        /// </summary>
        public void Run(object private_bin_path)
        {
            _private_bin_path = (string)private_bin_path;
            AppDomain.CurrentDomain.AssemblyResolve += AppDomainAssemblyResolve;
        }

        private Assembly AppDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Always asks for a normal load; the reflection-only branch is never taken from here.
            return AppDomainAssemblyResolve(new AssemblyName(args.Name), false);
        }

        /// <summary>
        /// Searches the stored folder first, then the domain's base directory, and returns null
        /// when neither holds the file. A simple name such as Foo.Bar becomes Foo.Bar.dll, while a
        /// name already ending in .dll in any case is used unchanged.
        /// </summary>
        private static Assembly AppDomainAssemblyResolve(AssemblyName assembly_name, bool reflection_only)
        {
            Assembly assembly = null;
            if (!string.IsNullOrWhiteSpace(_private_bin_path))
            {
                var path = Path.Combine(_private_bin_path, assembly_name.Name);
                if (!path.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                    path += ".dll";
                if (File.Exists(path))
                    assembly = reflection_only ?
                               Assembly.ReflectionOnlyLoadFrom(path) :
                               Assembly.LoadFrom(path);
            }
            if (assembly == null)
            {
                var newpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assembly_name.Name);
                if (!newpath.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                    newpath += ".dll";
                if (File.Exists(newpath))
                    assembly = reflection_only ?
                               Assembly.ReflectionOnlyLoadFrom(newpath) :
                               Assembly.LoadFrom(newpath);
            }
            return assembly;
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the object stays reachable for as
        /// long as its domain lives.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // We need this object to live as long as required - root object lifetime defined by AppDomain lifetime
            return (null);
        }
    }
}
