namespace External.Wmf
{
	using System;

	/// <summary>
	/// Defines the &lt;RECORD&gt; for a given meta-function as it appears in the <a href="https://msdn.microsoft.com/en-us/library/cc462516.aspx">[MS-WMF]: Windows Metafile Format</a> specification.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	internal sealed class WmfRecordAttribute : System.Attribute
	{
		/// <summary>
		/// Represents the the &lt;RECORDTYPE&gt; field.
		/// </summary>
		public WmfRecordType Type { get; set; }

		/// <summary>
		/// Represents an the &lt;RECORDSIZE&gt; field size.
		/// </summary>
		public uint Size { get; set; }

		/// <summary>
		/// Kept beside Size as its own flag; this attribute never relates the two, so readers
		/// decide what Size means when this is set.
		/// </summary>
		public bool SizeIsVariable { get; set; }
	}
}
