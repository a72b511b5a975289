using GemBox.Packaging;
using Xunit;

public class PackagingAndEncodingTests
{
	[Fact]
	public void PartNames_RelationshipPartAndRelativeLinks()
	{
		Assert.Equal("/ppt/slides/_rels/slide1.xml.rels", PartNameHelper.MakeRelationshipPartName("/ppt/slides/slide1.xml"));
		Assert.Equal("../media/image1.png", PartNameHelper.MakeRelativePath("/ppt/slides/slide1.xml", "/ppt/media/image1.png"));
		Assert.Equal("/ppt/media/image1.png", PartNameHelper.MakeAbsolutePath("/ppt/slides/slide1.xml", "../media/image1.png"));

		PartNameHelper.GetIndexedPartInfo("/ppt/slides/slide12.xml", out string baseName, out bool indexed, out string extension);
		Assert.Equal(("/ppt/slides/slide", true, ".xml"), (baseName, indexed, extension));
	}

	[Fact]
	public void PartNames_RejectRelativeOrFolderNames()
	{
		Assert.True(PartNameHelper.IsValidPath("/ppt/slides/slide1.xml"));
		Assert.False(PartNameHelper.IsValidPath("ppt/slides/slide1.xml"));
		Assert.False(PartNameHelper.IsValidPath("/ppt/slides/"));
		Assert.False(PartNameHelper.IsValidPath("/ppt/../slide1.xml"));
	}

	[Fact]
	public void RunLength_RunsOfThreeOrMoreAndLiterals()
	{
		byte[] source = { 7, 7, 7, 7, 1, 2, 2 };
		var destination = new byte[16];
		int written = RunLengthEncoder.Encode(source, destination);

		// A run of four sevens (header 1-4), then the literal 1 2 2 (header 3-1): a pair stays literal.
		Assert.Equal(new byte[] { unchecked((byte)-3), 7, 2, 1, 2, 2 }, destination[..written]);
	}
}
