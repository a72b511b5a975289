/*
 * Represents a metafile record that sets the background mode, declared through WmfRecord with a
 * size of 4. Its only payload is one 16-bit TransparencyMode value. ReadFrom reads it, WriteTo
 * writes it after the base output, and AppendDetails adds it as both number and name after the
 * base details.
 */
using External.Wmf;
using System.IO;
using System.Text;

namespace GemBox.Document
{
	[WmfRecord(Type = MetafileRecordType.META_SETBKMODE, Size = 4)]
	internal sealed class SetBkModeRecord : WmfRecord2
	{
		#region Fields (1) 

		private TransparencyMode
			mode;

		#endregion Fields 

		#region Constructors (1) 

		public SetBkModeRecord()
		{
		}

		#endregion Constructors 

		#region Properties (2) 

		public TransparencyMode GetMode()
		{
			return this.mode;
		}

		public void SetMode(TransparencyMode value)
		{
			this.mode = value;
		}

		#endregion Properties 

		#region Methods (4) 

		// Public Methods (4) 

		public override void ReadFrom(System.IO.BinaryReader reader)
		{
			this.SetMode((TransparencyMode)reader.ReadUInt16());
		}

		public override void WriteTo(System.IO.BinaryWriter writer)
		{
			base.WriteTo(writer);
			// The cast keeps only the low 16 bits of the mode.
			writer.Write((ushort)(int)this.GetMode());
		}

		protected override void AppendDetails(StringBuilder builder)
		{
			base.AppendDetails(builder);
			builder.AppendFormat(ResourceStrings.GetString(-1865301938), (ushort)(int)this.GetMode(), this.GetMode().ToString()).AppendLine();
		}

		public override void __nff746b11ce04fafd0e72961b(DrawContext target)
		{
		}

		#endregion Methods 
	}
}
