using System.Net.Mail;

namespace welnotia.notify
{
    public class Email
    {
        public static bool Send(string from, string fromName, string to, string toName, string bcc, string cc, string subject, string body, bool bodyIsHtml, bool isHighPriority)
        {
            return (Send(from, fromName, to, toName, bcc, cc, subject, body, bodyIsHtml, isHighPriority, "127.0.0.1", 25, "", ""));
        }

        public static bool Send(string from, string fromName,  string to, string toName, string bcc, string cc, string subject, string body, bool bodyIsHtml, bool isHighPriority, string server)
        {
            return (Send(from, fromName, to, toName, bcc, cc, subject, body, bodyIsHtml, isHighPriority, server, 25, "", ""));
        }        

        /// <summary>
        /// Every exception from address parsing, client setup or sending is caught and turned into
        /// false, so callers cannot tell which step failed.
        /// </summary>
        public static bool Send(string from, string fromName,  string to, string toName, string bcc, string cc, string subject, string body, bool bodyIsHtml, bool isHighPriority, string server, int serverPort, string Username, string Password)
        {
            try
            {

                MailMessage message = new MailMessage();

                if (string.IsNullOrEmpty(fromName))
                {
                    message.From = new MailAddress(from);
                }
                else
                {
                    message.From = new MailAddress(from, fromName);
                }

                if (string.IsNullOrEmpty(toName))
                {
                    message.To.Add(new MailAddress(to));
                }
                else
                {
                    message.To.Add(new MailAddress(to, toName));
                }

                // Bcc and cc each take a single address and are skipped when null or empty.
                if (bcc != null && bcc != string.Empty)
                {
                    message.Bcc.Add(new MailAddress(bcc));
                }

                if (cc != null && cc != string.Empty)
                {
                    message.CC.Add(new MailAddress(cc));
                }

                message.Subject = subject;
                message.Body = body;
                                
                if (bodyIsHtml)
                {
                    message.IsBodyHtml = true;    
                }
                else
                {
                    message.IsBodyHtml = false;    
                }

                if (isHighPriority)
                {
                    message.Priority = MailPriority.High;   
                }
                else
                {
                    message.Priority = MailPriority.Normal;
                }

                SmtpClient smtpClient;
                // An empty or null server falls back to the same local address the shortest
                // overload uses.
                if (string.IsNullOrEmpty(server))
                {
                    smtpClient = new SmtpClient("127.0.0.1");
                }
                else
                {
                    smtpClient = new SmtpClient(server);
                }

                // Port 25 is left as the client's default rather than being assigned.
                if (serverPort != 25)
                {
                    smtpClient.Port = serverPort;
                }

                // Credentials are set only when both username and password are non-empty,
                // otherwise the client keeps its default credential settings.
                if (!string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password))
                {
                    smtpClient.UseDefaultCredentials = false;
                    smtpClient.Credentials = new System.Net.NetworkCredential(Username, Password);
                }

                // Both objects are disposed after Send returns or throws.
                using (smtpClient)
                using (message)
                {
                    smtpClient.Send(message);
                }

            }
            catch
            {
                return false;
            }

            return true;
        }
        
    }
}
