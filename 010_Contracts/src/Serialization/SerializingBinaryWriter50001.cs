/*
 * Writes the 50001 layout: each non-null file record is followed by a Microsoft365Session record
 * with its own presence flag, then id, UserID and URL.
 */
using Contracts.Data;

using System.IO;

using Contracts.Data.Microsoft365Session;
using FileInfo = Contracts.Data.FileInfo;

namespace Contracts.Serialization
{
    [System.Reflection.Obfuscation(Exclude=true)]
    [SerializationVersion(50001)]
    public class SerializingBinaryWriter50001 : SerializingBinaryWriter40003
    {
        public SerializingBinaryWriter50001(Stream s)
                : base(s, 50001)
        { }

        public SerializingBinaryWriter50001(Stream s, int parent)
                : base(s, parent)
        { }

		/// <summary>
		/// Returns before calling base so a null file gets one false; reading Microsoft365Session
		/// from a null file would throw.
		/// </summary>
		public override void							Write(FileInfo obj)
		{
			if (obj == null)
			{
				Write(false);
				return;
			}

			base.Write(obj);
            Write(obj.Microsoft365Session);
		}

        public void                                        Write(Microsoft365Session obj)
        {
            if (obj == null)
            {
                Write(false);
                return;
            }

            Write(true);
            Write(obj.id);
            Write(obj.UserID);
            Write(obj.URL);
        }
    }
}
