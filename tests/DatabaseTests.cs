using System;
using System.Data;
using Xunit;

namespace Autorun.Tests
{
    [Collection("Autorun")]
    public class DatabaseTests
    {
        public DatabaseTests()
        {
            Servers.Clear();
        }

        [Fact]
        public void ConfigurationIsSavedAndReadBack()
        {
            ConfigurationManagement.Instance.ThreadPoolSize = 3;
            ConfigurationManagement.Instance.MailTo = "ops@localhost";
            ConfigurationManagement.Instance.SendTaskReport = SendTaskReportModes.OnErrors;

            ConfigurationManagement read = new ConfigurationManagement();
            Assert.Equal(3, read.ThreadPoolSize);
            Assert.Equal("ops@localhost", read.MailTo);
            Assert.Equal(SendTaskReportModes.OnErrors, read.SendTaskReport);

            // an empty value removes the row, and the default comes back
            ConfigurationManagement.Instance.MailTo = "";
            Assert.Equal("user@domain.com", new ConfigurationManagement().MailTo);
            ConfigurationManagement.Instance.MailTo = "user@domain.com";
            ConfigurationManagement.Instance.ThreadPoolSize = 5;
            ConfigurationManagement.Instance.SendTaskReport = SendTaskReportModes.Never;
        }

        [Fact]
        public void LogEntriesAreWrittenCountedListedAndCleared()
        {
            LogManagement.Instance.AddEntry(SeverityLevels.Info, "first", null);
            LogManagement.Instance.AddEntry(SeverityLevels.Warning, "second", "some data");
            LogManagement.Instance.AddEntry(SeverityLevels.Warning, "third", null);

            Assert.Equal(3, LogManagement.Instance.LogEntriesCount);
            DataTable entries = LogManagement.Instance.LogEntries;
            Assert.Equal("third", entries.Rows[0]["logMessage"]);
            Assert.Equal("Warning", entries.Rows[0]["logSeverityCaption"]);
            Assert.Equal("some data", entries.Rows[1]["logData"]);
            Assert.Equal("Information", entries.Rows[2]["logSeverityCaption"]);

            LogManagement.Instance.ClearLog(SeverityLevels.Warning);
            Assert.Equal(1, LogManagement.Instance.LogEntriesCount);
            LogManagement.Instance.ClearLog();
            Assert.Equal(0, LogManagement.Instance.LogEntriesCount);
        }
    }
}
