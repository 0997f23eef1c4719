/*
 * Checks LogFile, which writes to c:\logs, then the cleaned name, then a file named by today's
 * date. The tests cover dated and undated lines, skipped empty text, a deleted file being made
 * again, the enableLogging setting, and an error event when the folder can't be made. The
 * constructor and Dispose move the current directory into a per-test folder and back. The shared
 * "Event log" collection keeps these tests from running alongside WindowsEventLogTests.
 */
using System;
using System.Diagnostics;
using System.IO;
using welnotia.notify;
using Xunit;

namespace tests
{
    // Each test runs in a fresh temporary folder, where Mono puts the folder named c:\logs.
    [Collection("Event log")]
    public class LogFileTests : IDisposable
    {
        /// <summary>
        /// A GUID name keeps each test's folder apart from every other test and run.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _StartFolder = Environment.CurrentDirectory;

        public LogFileTests()
        {
            Directory.CreateDirectory(_Folder);
            // Making the new folder current confines c:\logs, and the off.config written later, to
            // this test.
            Environment.CurrentDirectory = _Folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _StartFolder;
            // The recursive delete removes whatever logs and config the test made.
            Directory.Delete(_Folder, true);
        }

        private static string TodaysFile(string name)
        {
            // For name App this gives c:\logs\App\ followed by today's year, month and day as
            // eight digits and .log.
            return Path.Combine(Path.Combine(@"c:\logs", name), DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        [Fact]
        public void WriteLineAppendsToTodaysFileInTheCleanedFolder()
        {
            // The expected folder BillingRun1 shows that / and : are dropped from the name.
            LogFile log = new LogFile("Billing/Run:1");
            log.WriteLine("first", true);
            log.WriteLine("second", false);
            // Empty text writes no line, which is why only two lines are expected.
            log.WriteLine("", true);

            string[] lines = File.ReadAllLines(TodaysFile("BillingRun1"));
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" - first", lines[0]);
            // A dated line is a timestamp, then " - ", then the text. What is left after stripping
            // that suffix must parse as a time within the last minute.
            Assert.InRange(DateTime.Parse(lines[0].Substring(0, lines[0].Length - " - first".Length)), DateTime.Now.AddMinutes(-1), DateTime.Now);
            Assert.Equal("second", lines[1]);
        }

        [Fact]
        public void WriteLineMakesARemovedFileAgain()
        {
            LogFile log = new LogFile("App");
            log.WriteLine("one", false);
            // The second write must make the file again, holding only its own line.
            File.Delete(TodaysFile("App"));

            log.WriteLine("two", false);

            Assert.Equal(new[] { "two" }, File.ReadAllLines(TodaysFile("App")));
        }

        // Mono reads the appSettings of a domain once, so the setting is given to a domain of its own.
        [Fact]
        public void EnableLoggingFalseWritesNothing()
        {
            // The upper-case FALSE must still switch logging off.
            File.WriteAllText("off.config", "<configuration><appSettings><add key=\"enableLogging\" value=\"FALSE\" /></appSettings></configuration>");
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = Path.GetFullPath("off.config") };
            AppDomain domain = AppDomain.CreateDomain("LoggingOff", null, setup);

            // The lambda runs inside the new domain, which reads off.config as its configuration.
            domain.DoCallBack(() => new LogFile("Off").WriteLine("hidden", true));

            AppDomain.Unload(domain);
            // Writing nothing means not even the logs folder gets created.
            Assert.False(Directory.Exists(@"c:\logs"));
        }

        [Fact]
        public void AFolderThatCannotBeMadeIsReportedToTheEventLog()
        {
            string message = "Couldn't create welnotia.notify.LogFile object";
            // Counting matching entries first lets the test spot a new one among entries from
            // earlier runs.
            int reported = WindowsEventLogTests.EntriesWith(message).Length;
            // A file named c:\logs takes the path, so the log folder can't be created.
            File.WriteAllText(@"c:\logs", "");

            new LogFile("Blocked").WriteLine("lost", true);

            EventLogEntry[] entries = WindowsEventLogTests.EntriesWith(message);
            Assert.True(entries.Length > reported);
            Assert.Equal(EventLogEntryType.Error, entries[entries.Length - 1].EntryType);

            // Nor does it throw where the event source can't be made either: Mono's store sits under the blocking file.
            string eventLogType = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            // The local: prefix points Mono's event log store at a path under that file, so the
            // store can't be made either.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.GetFullPath(@"c:\logs/eventlog"));
            try
            {
                new LogFile("Blocked").WriteLine("lost", true);
            }
            finally
            {
                // Restoring in finally keeps later tests in the collection on the usual event log
                // store.
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", eventLogType);
            }
        }
    }
}
