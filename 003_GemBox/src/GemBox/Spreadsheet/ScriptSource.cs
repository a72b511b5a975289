/*
 * Holds JavaScript source text for a script component whose mode is fixed to RunJavaScript. A
 * static descriptor, set once in the static constructor, keys the stored text. Create builds an
 * instance and resets its mode, and GetSource and SetSource read and write the text through that
 * descriptor.
 */
using System;

namespace GemBox.Spreadsheet
{
	internal sealed class ScriptSource : ScriptComponent
	{
		private static readonly SourceDescriptor sourceDescriptor;

		static ScriptSource()
		{
			sourceDescriptor = new SourceDescriptor(mhx.cwoa(1490029926), (fy)144, 438, lky.PDF_1_0, agu.Required);
			// Passes a factory lambda wrapping the private constructor, so instances can be built
			// from a host.
			aac.uha(eyi.aysn<ScriptSource>(host => new ScriptSource(host)));
		}

		private ScriptSource(ScriptHost specification)
			: base(specification)
		{
		}

		internal static ScriptSource Create()
		{
			var result = new ScriptSource(rub());
			// A new instance starts in RunJavaScript mode.
			result.ResetMode();

			return result;
		}

		internal override void ResetMode()
		{
			ruc(ScriptMode.RunJavaScript);
		}

		public override ScriptMode __n71c3c5a4b021432a9835bbaf()
		{
			return ScriptMode.RunJavaScript;
		}

		public string GetSource()
		{
			return mgx.cwgg(rtz.bmrt(sourceDescriptor));
		}

		public void SetSource(string value)
		{
			// A null or empty value throws ArgumentException before anything is stored.
			rtz.bmru(sourceDescriptor, !string.IsNullOrEmpty(value) ? mgx.cwgh(value, null, 256) : throw new ArgumentException(mhx.cwoa(1490356716)));
		}
	}
}
