/*
 * Runs each notification channel once: a dated and an undated log line, an event log entry, then
 * an email through the short Send overload, printing whether it was sent.
 */
using System;
using welnotia.notify;

namespace example
{
    public class Program
    {
        public static void Main()
        {
            LogFile log = new LogFile("Example");
            log.WriteLine("example started", true);
            log.WriteLine("a line without the date", false);

            new WindowsEventLog().WriteEvent("Example", "example started");

            bool sent = Email.Send("sender@example.com", "", "receiver@example.com", "", "", "", "Example", "Sent by the welnotia.notify example.", false, false);
            Console.WriteLine(sent);
        }
    }
}
