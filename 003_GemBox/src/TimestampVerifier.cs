/*
 * Checks a signature's timestamp described by a container header and returns vpn when the checks
 * pass or vpm at the first failed or missing step. For RFC 3161 sub-filters, only the timestamp
 * token itself is verified. For other sub-filters, the code also checks any nested timestamp,
 * validates the byte ranges against the underlying data, compares a digest where the sub-filter
 * calls for one, and then verifies the content over the joined ranges.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class TimestampVerifier
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReferenceResolver resolver;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private LoadRequest policy = new LoadRequest();
	internal TimestampVerifier(ReferenceResolver file)
	{
		resolver = file;
	}
	public TimestampVerifier()
		: this(new ReferenceResolver())
	{
	}
	public LoadRequest GetPolicy()
	{
		return policy;
	}
	public void SetPolicy(LoadRequest value)
	{
		// A null policy throws ArgumentNullException.
		policy = value ?? throw new ArgumentNullException("value");
	}
	internal anl VerifyTimestamp(ContainerDefs header, dje_zN6LC7G2QZUU2F64UAQ77WHT2ALAQ_ejd signatureKeyInfo)
	{
		SignatureSubFilter subFilter = header.bekq();
		// A missing sub-filter or missing timestamp fails immediately.
		if (subFilter == default)
		{
			return anl.vpm;
		}
		jvn timestampInfo = header.beks();
		if (timestampInfo.__ne3f8b587ff60fc446a103a8a() == default)
		{
			return anl.vpm;
		}
		if (subFilter == SignatureSubFilter.RFC3161)
		{
			return CheckTimestamp(timestampInfo);
		}
		// A nested timestamp, if present, must pass on its own before the outer one is checked.
		jvn nestedInfo = timestampInfo.dekn;
		if (nestedInfo != null && !CheckTimestamp(nestedInfo).vpp())
		{
			return anl.vpm;
		}
		ExecutionState state = signatureKeyInfo.debn?.deuv.czae();
		if (state == null)
		{
			return anl.vpm;
		}
		long[] byteRange = header.beln();
		long offset = state.aoen().qsy();
		// The byte range holds two start/length pairs relative to the data offset, and the first
		// start must be 0. With [0, 100, 150, 50] and offset 10, the ranges cover 10–110 and
		// 160–210.
		long firstStart = byteRange[0] + offset;
		long firstLength = byteRange[1];
		long secondStart = byteRange[2] + offset;
		long secondLength = byteRange[3];
		if (firstStart != offset)
		{
			return anl.vpm;
		}
		// The gap between the ranges, 110 to 160 in that example, goes to bhvx along with
		// header.belg. A false result fails verification.
		if (!state.aoek().bhvx(firstStart + firstLength, secondStart, header.belg()))
		{
			return anl.vpm;
		}
		header.decl.czax(out var written, out var size);
		long end = secondStart + secondLength;
		// The end of the second range must lie between the written and total sizes reported by
		// czax.
		if (end < written || end > size)
		{
			return anl.vpm;
		}
		jmc data = state.aoei();
		data.Position = firstStart;
		// The stream joins both ranges and is disposed on every exit path through the finally
		// block.
		Stream stream = EncryptedWriter.bvnx(data, firstLength, secondStart, secondLength);
		try
		{
			// When ayfp holds, the digest of the joined stream must match the one stored in the
			// timestamp, and the final check then gets no stream.
			if (eve.ayfp(subFilter))
			{
				byte[] digest = awu.xxl("txcCCP\u001aS_ysV[%q|7IK/;Q9EZ6$ZO`Juf'><l:>=a`V $A3p4Z%-;f\\d?8S2Y#Z8Bg", stream);
				if (!czo.amnr(timestampInfo.cdem(), digest))
				{
					return anl.vpm;
				}
			}
			if (eve.ayfo(subFilter))
			{
				return ((dje_z4F87EU5YQWERXN69RRC2UDDZT9GJ8H2ZLDNTLFSNRY2MW62_ejd)(object)timestampInfo).cvnx(stream) ? anl.vpn : anl.vpm;
			}
			return iay.brsp.__nfba5aec98a4d79931f1446a3(timestampInfo.cden(), (!eve.ayfp(subFilter)) ? stream : null) ? anl.vpn : anl.vpm;
		}
		finally
		{
			stream?.Dispose();
		}
	}
	private static anl CheckTimestamp(jvn timestampInfo)
	{
		// Verifies the timestamp token alone, with no content stream.
		if (!iay.brsp.__nfba5aec98a4d79931f1446a3(timestampInfo.cden(), null))
		{
			return anl.vpm;
		}
		return anl.vpn;
	}
}
