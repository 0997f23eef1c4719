using System;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using System.Text.RegularExpressions;

namespace welnotia.notify
{
	public class LogFile
	{
		// Private class wide variables
		private string _ApplicationName;
		private string _LogFile;
		private bool _IsLoggingEnabled = true;

		/// <summary>
		/// Builds c:\logs\&lt;name&gt;\yyyyMMdd.log; an app setting enableLogging of "false" (any
		/// case) turns every write off.
		/// </summary>
		public LogFile(string ApplicationName)
		{
			WindowsEventLog ev;
            try
            {
                // check to see if logging is enabled or not
                if (ConfigurationManager.AppSettings["enableLogging"] != null)
                {
                    if (ConfigurationManager.AppSettings["enableLogging"].ToLower() == "false")
                    {
                        // cool, logging is off
                        _IsLoggingEnabled = false;
                        // Returning here leaves _LogFile null, which is harmless only because
                        // WriteLine checks _IsLoggingEnabled first.
                        return;
                    }
                }

                // we are using the logging
                if (string.IsNullOrEmpty(ApplicationName))
                {
                    // A null or empty name shares the folder c:\logs\Default.
                    ApplicationName = "Default";
                }

                // Must run before the path is built, because it sets _ApplicationName to the
                // cleaned name used below.
                CreateLogFolder(ApplicationName);
                _LogFile = Path.Combine(@"c:\logs", _ApplicationName);
                // The date is fixed at construction, so an object kept past midnight keeps writing
                // to the earlier day's file while that file exists.
                _LogFile = Path.Combine(_LogFile, DateTime.Now.ToString("yyyyMMdd") + ".log");
                CreateLogFile();
            }
            catch
            {
                // Any failure above is only reported to the event log, if that can be written;
                // the object is still returned and later writes are skipped until the file can
                // be made.
                try
                {
                    ev = new WindowsEventLog();
                    ev.WriteEvent(_ApplicationName, "Couldn't create welnotia.notify.LogFile object\nLog file:" + _LogFile, EventLogEntryType.Error);
                }
                catch
                {
                }
            }
		}

		// Public class functions
		public void WriteLine(string LogMessage, bool PrependDateTime)
		{
            // If the file was removed, the folder and file are rebuilt, and the path moves to
            // today's date.
            if (!_IsLoggingEnabled) return;

            //Check to see if the the file still exists in that location or not
            //if not try to create it again
            if (File.Exists(_LogFile) == false)
            {
                WindowsEventLog evlog;
                try
                {
                    CreateLogFolder(_ApplicationName); 
                    _LogFile = Path.Combine(@"c:\logs", _ApplicationName);
                    _LogFile = Path.Combine(_LogFile, DateTime.Now.ToString("yyyyMMdd") + ".log");
                    CreateLogFile();
                }
                catch
                {
                    try
                    {
                        evlog = new WindowsEventLog();
                        evlog.WriteEvent(_ApplicationName, "Couldn't create welnotia.notify.LogFile object\nLog file:" + _LogFile, EventLogEntryType.Error);
                    }
                    catch
                    {
                    }
                }
            }
            
            //Check to see that the file is there now finally, and we do have something to write int it.
            if (File.Exists(_LogFile) == false || string.IsNullOrEmpty(LogMessage)) return;

			if (PrependDateTime)
			{
                // Uses the current culture's date format, so the prefix looks different on
                // machines with other regional settings.
                LogMessage = DateTime.Now.ToString() + " - " + LogMessage;
			}

            try
            {
                Debug.WriteLine(LogMessage, _ApplicationName);
            }
            catch
            {
            }

            try
            {
                Trace.WriteLine(LogMessage, _ApplicationName);
            }
            catch
            {
            }

			//using the StreamWriter class
            try
            {
                // Opens and closes the file for every line, so other processes can read or rotate
                // it between writes.
                using (StreamWriter sw = File.AppendText(_LogFile))
                {
                    sw.WriteLine(LogMessage);
                }
            }
            catch
            {
            }
		}

		// Private class functions
		private void CreateLogFile()
		{
			if (!File.Exists(_LogFile))
			{
				try
				{
					//Create the file.... using streamWriter since that is really more
					//useful overall for this kind of action.
					StreamWriter sw = File.AppendText(_LogFile);
					// Writing an empty string only creates a zero-length file so the File.Exists
					// checks pass.
					sw.Write("");
					sw.Close();
					sw = null;
				}
				catch
				{ }
			}
		}

        private void CreateLogFolder(string ApplicationName)
        {
            if (!Directory.Exists(@"c:\logs"))
            {
                Directory.CreateDirectory(@"c:\logs");
            }

            // Strips \ / : * ? " < > | so the name is a single folder name; "A/B:C" becomes "ABC".
            string pattern = @"[\\\/:\*\?""<>|]";
            Regex rgx = new Regex(pattern);
            _ApplicationName = rgx.Replace(ApplicationName, "");

            if (!Directory.Exists(Path.Combine(@"c:\logs", _ApplicationName)))
            {
                Directory.CreateDirectory(Path.Combine(@"c:\logs", _ApplicationName));
            }
        }
	}
}
