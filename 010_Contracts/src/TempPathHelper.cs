/*
 * Gives the process one temporary folder, created on first use of the shared instance, and hands
 * out unique paths inside it. The constructor creates the folder and starts a background task that
 * removes sibling folders left by processes no longer running. The finalizer removes the process's
 * own folder only when the app domain's friendly name contains a fixed server marker.
 * AutoDeleteTempFile ties a generated path to a using block and deletes whatever file or folder
 * sits at that path on Dispose.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZetaLongPaths;
using ZetaLongPaths.Native;

namespace Contracts
{
	/// <summary>
	/// Temp folder for each process at &lt;temp&gt;/oblazoSynergy/&lt;process
	/// name&gt;/&lt;process id&gt;. The oblazoSynergyTempPath environment variable replaces the
	/// system temp folder, but only when it is not blank.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class TempPathHelper
	{
		/// <summary>
		/// Guards both singleton creation and the check-then-create of the folder.
		/// </summary>
		private static readonly object _temp_path_lock = new object();

		static TempPathHelper _instance;
		private readonly string _temp_path;

		private TempPathHelper(bool skip_destructor = false)
		{
			string temp_dir_env = Environment.GetEnvironmentVariable("oblazoSynergyTempPath");
			string temp_dir = System.IO.Path.GetTempPath();
			if (!string.IsNullOrWhiteSpace(temp_dir_env))
			{
				temp_dir = temp_dir_env;
			}
			var proc = System.Diagnostics.Process.GetCurrentProcess();
			int proc_id = proc.Id;
			var base_path = IO.Path.Combine(temp_dir, "oblazoSynergy", proc.ProcessName);
			_temp_path = IO.Path.Combine(base_path, proc_id.ToString());

			lock (_temp_path_lock)
			{
				if (!ZlpIOHelper.DirectoryExists(_temp_path))
				{
					ZlpIOHelper.CreateDirectory(_temp_path);
				}
			}

			// Cleanup of other processes' folders runs on a separate task, so creating the
			// instance doesn't wait for it.
			Task.Factory.StartNew(() => PerformDeletion(proc, base_path));

		}

		/// <summary>
		/// Created lazily under the lock, so concurrent first callers share one instance and one
		/// cleanup run.
		/// </summary>
		public static TempPathHelper Instance
		{
			get
			{
				lock (_temp_path_lock)
				{
					if (_instance == null)
					{
						_instance = new TempPathHelper();
					}
					return _instance;
				}
			}
		}

		public string TempFileName
		{
			// Only builds a GUID-named path; no file is created.
			get { return IO.Path.Combine(_temp_path, Guid.NewGuid().ToString()); }
		}

		public string TempPath
		{
			get
			{
				// Recreates the folder if it was deleted since construction; a failure is rethrown
				// as an Exception carrying the cause's message.
				try
				{
					if (!ZlpIOHelper.DirectoryExists(_temp_path))
					{
						ZlpIOHelper.CreateDirectory(_temp_path);
					}
				}
				catch (Exception e)
				{
					throw new Exception("Unable to create temporary path! Error :- " + e.Message);
				}
				return _temp_path;
			}
		}

		public AutoDeleteTempFile TempFile
		{
			get { return new AutoDeleteTempFile(); }
		}

		public string TempFileNameWithPrefix(string prefix, string postfix = null)
		{
			// With prefix "log_" and postfix ".txt" the result is log_ followed by a GUID and
			// ".txt" inside the process folder.
			return IO.Path.Combine(_temp_path, string.Format("{0}{1}{2}", prefix, Guid.NewGuid(), postfix));
		}

		public static void PerformDeletion(System.Diagnostics.Process process, string base_path)
		{
			if (process == null)
			{
				throw new ArgumentNullException("process");
			}
			try
			{
				// Only folders named by a numeric process id other than this process's are
				// candidates; any other folder is left alone.
				foreach (var old_dir in ZlpIOHelper.GetDirectories(base_path, "*").Select(x => x.FullName).ToArray())
				{
					string dir_name = IO.Path.GetFileName(old_dir);
					if (dir_name != process.Id.ToString())
					{
						int proc_id_int;
						if (int.TryParse(dir_name, out proc_id_int))
						{
							//Check it's not running...
							try
							{
								// A folder whose process is still running is kept; if the process
								// list can't be read, the folder is treated as abandoned.
								if (System.Diagnostics.Process.GetProcesses().FirstOrDefault(x => x.Id == proc_id_int) != null)
								{
									continue;
								}
							}
							catch
							{
								//Any exception could mean the process doesn't exist
							}
							//Delete it...
							try
							{
								// Contents are cleared first, then the folder is removed; any
								// failure leaves it for a later run.
								CleanDirectory(old_dir);
								ZlpIOHelper.DeleteDirectory(old_dir, true);
							}
							catch
							{
								//Any exception could mean directory is back up with in use files
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Works depth-first. Each file's attributes are reset to Normal before deletion so a
		/// read-only flag doesn't block it. File errors are ignored, while a failed subdirectory
		/// delete propagates to the caller.
		/// </summary>
		private static void CleanDirectory(string old_dir)
		{
			foreach (var file_path in ZlpIOHelper.GetFiles(old_dir, "*.*").Select(x => x.FullName).ToArray())
			{
				try
				{
					ZlpIOHelper.SetFileAttributes(file_path, FileAttributes.Normal);
					ZlpIOHelper.DeleteFile(file_path);
				}
				catch
				{
					// Ignoring the exception
				}
			}
			foreach (var dir_path in ZlpIOHelper.GetDirectories(old_dir, "*").Select(x => x.FullName).ToArray())
			{
				CleanDirectory(dir_path);
				ZlpIOHelper.DeleteDirectory(dir_path, true);
			}
		}

		public sealed class AutoDeleteTempFile : IDisposable
		{
			public readonly string file;
			readonly bool _safe_delete;
			/// <summary>
			/// Uses an empty prefix, so the path is a GUID followed by postfix in the process
			/// folder.
			/// </summary>
			public AutoDeleteTempFile(string postfix, bool safe_delete = true)
			{
				file = Instance.TempFileNameWithPrefix("", postfix);
				_safe_delete = safe_delete;
			}

			public AutoDeleteTempFile(bool safe_delete = true)
			{
				file = Instance.TempFileName;
				_safe_delete = safe_delete;
			}

			public override string ToString()
			{
				return file;
			}

			/// <summary>
			/// Deletes whichever of a folder or a file exists at the path, using the SafeDelete
			/// variants when _safe_delete is set; nothing happens if neither was created.
			/// </summary>
			public void Dispose()
			{
				if (IO.Directory.Exists(file))
				{
					System.IO.File.SetAttributes(file, System.IO.FileAttributes.Directory);
					if (_safe_delete)
					{
						IO.Directory.SafeDeleteDirectoryAndReadonlyFiles(file);
					}
					else
					{
						IO.Directory.DeleteDirectoryAndReadonlyFiles(file);
					}
				}
				if (IO.File.Exists(file))
				{
					if (_safe_delete)
					{
						IO.File.SafeDelete(file);
					}
					else
					{
						IO.File.Delete(file, false);
					}
				}
			}
		}

		/// <summary>
		/// Leaves the folder behind unless the app domain's friendly name contains the server
		/// marker; it also returns early if reading that name throws or the path was never set.
		/// </summary>
		~TempPathHelper()
		{
			try
			{
				//If app domain is being destroyed we want to leave it behind...If its running in server we want to delete it up...
				if (AppDomain.CurrentDomain.FriendlyName.IndexOf("synergyserver", StringComparison.InvariantCultureIgnoreCase) == -1)
				{
					return;
				}
			}
			catch (Exception e)
			{
				//This fixes a nasty error in the managed synergy load where
				//the friendly name application domain is sometimes null
				return;
			}

			if (_temp_path == null)
			{
				return;
			}

			try
			{
				ZlpIOHelper.DeleteDirectory(_temp_path, true);
			}
			catch
			{
				//Ignore exceptions
			}
		}
	}
}
