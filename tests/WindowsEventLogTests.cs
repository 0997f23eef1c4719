/*
 * Checks WindowsEventLog.WriteEvent by reading the Application log back and finding entries by
 * unique text. Entries go under the source "Welnotia Notification", with the message prefixed by
 * the given name and ": ". The overload without a type writes Information with id 0. The typed
 * overloads map Information, Error and Warning onto EventLogEntryType and use the given id, or 0
 * without one. Nothing is written for value 3.
 */
using System;
using System.Diagnostics;
using System.Linq;
using welnotia.notify;
using Xunit;

namespace tests
{
    // Shares a collection with LogFileTests, which points the event log elsewhere for a moment.
    [Collection("Event log")]
    public class WindowsEventLogTests
    {
        // Entries of earlier runs stay in the event log folder, so each test looks only for its own unique text.
        internal static EventLogEntry[] EntriesWith(string text)
        {
            // Cast is needed because Entries is not generic, and Contains matches anywhere in the
            // message.
            return new EventLog("Application").Entries.Cast<EventLogEntry>().Where(e => e.Message.Contains(text)).ToArray();
        }

        [Fact]
        public void WriteEventWritesAnInformationEntryUnderTheFixedSource()
        {
            string text = "started " + Guid.NewGuid();

            new WindowsEventLog().WriteEvent("Billing", text);

            EventLogEntry entry = Assert.Single(EntriesWith(text));
            Assert.Equal("Welnotia Notification", entry.Source);
            Assert.Equal(EventLogEntryType.Information, entry.EntryType);
            Assert.Equal(0, entry.InstanceId);
            // For name Billing and text "started x" the message is "Billing: started x".
            Assert.Equal("Billing: " + text, entry.Message);
        }

        [Fact]
        public void LogEntryTypeOverloadsMapTheTypeAndKeepTheEventId()
        {
            WindowsEventLog eventLog = new WindowsEventLog();
            string text = Guid.NewGuid().ToString();

            eventLog.WriteEvent("App", "information " + text, WindowsEventLog.LogEntryType.Information, 11);
            eventLog.WriteEvent("App", "error " + text, WindowsEventLog.LogEntryType.Error, 12);
            eventLog.WriteEvent("App", "warning " + text, WindowsEventLog.LogEntryType.Warning);
            // A cast value of 3 must be written neither with nor without an id; the last assertion
            // checks both through the shared text.
            eventLog.WriteEvent("App", "unknown " + text, (WindowsEventLog.LogEntryType)3, 14);
            eventLog.WriteEvent("App", "unknown " + text, (WindowsEventLog.LogEntryType)3);

            EventLogEntry information = Assert.Single(EntriesWith("App: information " + text));
            Assert.Equal(EventLogEntryType.Information, information.EntryType);
            Assert.Equal(11, information.InstanceId);
            EventLogEntry error = Assert.Single(EntriesWith("App: error " + text));
            Assert.Equal(EventLogEntryType.Error, error.EntryType);
            Assert.Equal(12, error.InstanceId);
            EventLogEntry warning = Assert.Single(EntriesWith("App: warning " + text));
            Assert.Equal(EventLogEntryType.Warning, warning.EntryType);
            // A warning written without an id gets 0.
            Assert.Equal(0, warning.InstanceId);
            Assert.Empty(EntriesWith("unknown " + text));
        }
    }
}
