using Xunit;

public class DnsMessageTests
{
    // The resolver sends a query built this way and reads the answer with the same parser.
    [Fact]
    public void QueryEncodesAndParsesBack()
    {
        var query = new DnsMessage(DnsOpCodes.StandardQuery);
        query.GetQuestions().Add(new ResourceRecord("mail.example.test", DnsRecordType.MX));

        var parsed = new DnsMessage(query.ToBytes());

        Assert.Equal(query.GetTransactionId(), parsed.GetTransactionId());
        Assert.True(parsed.IsRecursionDesired());
        ResourceRecord question = Assert.Single(parsed.GetQuestions());
        Assert.Equal("mail.example.test", question.Name());
        Assert.Equal(DnsRecordType.MX, question.Type());
        Assert.True(parsed.GetQuestions().TryFind("MAIL.example.test", DnsRecordType.MX, out _));
    }
}
