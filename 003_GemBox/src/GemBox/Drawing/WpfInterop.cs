/*
 * Detects once whether the WPF assemblies can be loaded and gates WPF use on that result.
 * CanUseWpf reports it, and VerifyWpfUsage throws NotSupportedException when WPF is missing. Two
 * helpers read a content-file attribute and the assembly holding FontFamily.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Resources;

namespace GemBox.Drawing
{
	internal static class WpfInterop
	{
		public static readonly bool HasWpf;

		static WpfInterop()
		{
			try
			{
				// FontFamily is referenced only inside HasWpfCore, so a missing assembly fails
				// when that method is compiled and called inside this try, not when the static
				// constructor itself is compiled.
				HasWpf = WpfInterop.HasWpfCore();
			}
			catch (FileNotFoundException)
			{
				// The invoked method or type has a dependency assembly that is missing.
				HasWpf = false;
			}
			catch (TypeInitializationException)
			{
				// The type initializer for the invoked type fails.
				HasWpf = false;
			}
		}

		public static bool CanUseWpf => WpfInterop.HasWpf && WpfDispatcherHandler.CanShutdownIfRequired();

		private static bool HasWpfCore() => typeof(FontFamily) != null;

		public static void VerifyWpfUsage(bool verifyCanShutdownDispatcher = true)
		{
			if (!WpfInterop.HasWpf)
				throw new NotSupportedException("No WPF on the system.");

			if (verifyCanShutdownDispatcher && IsDefaultAppDomain() && !WpfDispatcherHandler.CanShutdownIfRequired())
				throw new NotSupportedException(
					"The requested operation is not supported because it uses WPF that creates an instance of a "
					+ "System.Windows.Threading.Dispatcher that cannot be shut down because that demands unrestricted "
					+ "System.Security.Permissions.ReflectionPermission thus resulting in a resource leak.");
		}

		public static bool IsDefaultAppDomain() => true;

		/// <summary>
		/// Other attribute types return false with a null path.
		/// </summary>
		public static bool TryGetRelativeContentFilePath(Attribute attribute, out string relativeContentFilePath)
		{
			if (attribute is AssemblyAssociatedContentFileAttribute contentFileAttribute)
			{
				relativeContentFilePath = contentFileAttribute.RelativeContentFilePath;
				return true;
			}

			relativeContentFilePath = null;
			return false;
		}

		public static bool TryGetPresentationCoreAssembly(out Assembly assembly)
		{
			assembly = typeof(FontFamily).Assembly;
			return assembly != null;
		}
	}
}
