/*
 * Checks Email.Send against an in-process netDumbster SMTP server, which records each message it
 * receives so the test can inspect it. One test uses the long overload with every field and an
 * explicit host and port. One uses the short overload, which must reach a server listening on port
 * 25. The last checks that failures come back as false instead of throwing.
 */
using netDumbster.smtp;
using welnotia.notify;
using Xunit;

namespace tests
{
    public class EmailTests
    {
        [Fact]
        public void SendDeliversOneMessageWithEveryFieldThroughTheGivenServer()
        {
            // Start() without a port lets the server choose one, which the test passes on through
            // server.Configuration.Port.
            using (SimpleSmtpServer server = SimpleSmtpServer.Start())
            {
                bool sent = Email.Send("from@example.com", "From Name", "to@example.com", "To Name", "bcc@example.com", "cc@example.com",
                    "Report", "<p>Done</p>", true, true, "127.0.0.1", server.Configuration.Port, "user", "secret");

                Assert.True(sent);
                SmtpMessage message = Assert.Single(server.ReceivedEmail);
                Assert.Contains("From Name", message.Headers["From"]);
                Assert.Contains("To Name", message.Headers["To"]);
                Assert.Contains("cc@example.com", message.Headers["Cc"]);
                // The Bcc address must reach the server as a recipient, yet appear nowhere in the
                // message data.
                Assert.Contains(message.BccAddresses, a => a.Address == "bcc@example.com");
                Assert.DoesNotContain("bcc@example.com", message.Data);
                Assert.Equal("Report", message.Subject);
                Assert.Contains("<p>Done</p>", message.MessageParts[0].BodyData);
                Assert.Contains("Content-Type: text/html", message.Data);
                // The two true flags give an HTML body and high importance, checked through the
                // Content-Type header and the Importance value.
                Assert.Equal("high", message.Importance);
            }
        }

        [Fact]
        public void ShortestSendDeliversPlainTextToTheLocalServerAtPort25()
        {
            using (SimpleSmtpServer server = SimpleSmtpServer.Start(25))
            {
                // Null and empty names and copy addresses are both accepted here; with false,
                // false the message goes out as plain text at normal priority.
                Assert.True(Email.Send("from@example.com", "", "to@example.com", null, "", null, "Plain", "Done", false, false));

                SmtpMessage message = Assert.Single(server.ReceivedEmail);
                Assert.Equal("from@example.com", message.Headers["From"]);
                Assert.Equal("to@example.com", message.Headers["To"]);
                Assert.Contains("Content-Type: text/plain", message.Data);
                Assert.Equal("normal", message.Priority);
            }
        }

        [Fact]
        public void SendReturnsFalseForABadAddressOrNoServer()
        {
            using (SimpleSmtpServer server = SimpleSmtpServer.Start())
            {
                // An unparseable sender makes Send return false, and nothing reaches the server.
                Assert.False(Email.Send("not an address", "", "to@example.com", "", "", "", "Bad", "Done", false, false, "127.0.0.1", server.Configuration.Port, "", ""));
                Assert.Equal(0, server.ReceivedEmailCount);
            }

            // Nothing listens on local port 1, so the connection fails and Send must still return
            // false.
            Assert.False(Email.Send("from@example.com", "", "to@example.com", "", "", "", "Lost", "Done", false, false, "127.0.0.1", 1, "", ""));
        }
    }
}
