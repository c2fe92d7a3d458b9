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
            Assert.Equal(3, LogManagement.Instance.LogEntries.Rows.Count);
            DataRow second = Servers.WaitForLog("second");
            Assert.Equal("Warning", second["logSeverityCaption"]);
            Assert.Equal("some data", second["logData"]);
            Assert.Equal("Information", Servers.WaitForLog("first")["logSeverityCaption"]);

            LogManagement.Instance.ClearLog(SeverityLevels.Warning);
            Assert.Equal(1, LogManagement.Instance.LogEntriesCount);
            LogManagement.Instance.ClearLog();
            Assert.Equal(0, LogManagement.Instance.LogEntriesCount);
        }
    }
}
