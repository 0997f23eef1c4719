/*
 * Writes entries to the Windows Application event log under one fixed source name, with the
 * application name put in front of each message. The constructor registers that source if it is
 * missing and then blocks for twelve seconds. Every WriteEvent overload ends in the one taking
 * EventLogEntryType and an event ID. The shorter overloads use ID 0, and the LogEntryType
 * overloads map their value onto EventLogEntryType. Failures while writing are swallowed.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace welnotia.notify
{
	public class WindowsEventLog
	{
		/// <summary>
		/// Holds the three entry kinds, and the overloads below translate them to the matching
		/// EventLogEntryType.
		/// </summary>
		public enum LogEntryType
		{
			Information,
			Error,
			Warning
		}

		// Private class wide variables
		private string _Source = "Welnotia Notification";

		// Public constructors
		public WindowsEventLog()
		{
            // Create the source, if it does not already exist.
            if (!EventLog.SourceExists(_Source))
            {
                // The constructor has no try block, so failures to check or register the source
                // reach the caller.
                EventLog.CreateEventSource(_Source, "Application");

                Console.WriteLine("welnotia.notify has not been used on this machine before.");
                Console.WriteLine("Waiting 12 seconds for the event log to become ready for use.");
                Console.WriteLine("(If you see an error, restart your application)");
                // This wait happens only when the source was just registered, and it blocks the
                // calling thread.
                Thread.Sleep(12000);
            }
		}

		// Public functions
        public void WriteEvent(string ApplicationName, string EventMessage)
        {
            WriteEvent(ApplicationName, EventMessage, EventLogEntryType.Information, 0);
        }
		public void WriteEvent(string ApplicationName, string EventMessage, EventLogEntryType EntryType)
		{
            WriteEvent(ApplicationName, EventMessage, EntryType, 0);
		}

		public void WriteEvent(string ApplicationName, string EventMessage, LogEntryType EntryType)
		{
            // A value cast outside the three members matches no case, and nothing is written.
            switch (EntryType)
            {
                case LogEntryType.Information:
                    WriteEvent(ApplicationName, EventMessage, EventLogEntryType.Information, 0);
                    break;
                case LogEntryType.Error:
                    WriteEvent(ApplicationName, EventMessage, EventLogEntryType.Error, 0);
                    break;
                case LogEntryType.Warning:
                    WriteEvent(ApplicationName, EventMessage, EventLogEntryType.Warning, 0);
                    break;
            }
		}

        public void WriteEvent(string ApplicationName, string EventMessage, LogEntryType EntryType, int EventId)
        {
            switch (EntryType)
            {
                case LogEntryType.Information:
                    WriteEvent(ApplicationName, EventMessage, EventLogEntryType.Information, EventId);
                    break;
                case LogEntryType.Error:
                    WriteEvent(ApplicationName, EventMessage, EventLogEntryType.Error, EventId);
                    break;
                case LogEntryType.Warning:
                    WriteEvent(ApplicationName, EventMessage, EventLogEntryType.Warning, EventId);
                    break;
            }
        }

        public void WriteEvent(string ApplicationName, string EventMessage, EventLogEntryType EntryType, int EventId)
        {
            try
            {
                if (!EventLog.SourceExists(_Source))
                {
                    // A source still missing here gets a second twelve-second wait before the
                    // write is attempted anyway.
                    Thread.Sleep(12000);
                }

                using (EventLog el = new EventLog())
                {
                    el.Source = _Source;
                    // For example, application "Billing" and message "Started" are written as
                    // "Billing: Started".
                    el.WriteEntry(ApplicationName + ": " + EventMessage, EntryType, EventId);
                }
            }
            catch
            {
                // *cough* eat the error.....
            }
        }
	}
}
