/*
 * Tests PrintAPIClass against the XML repository that the System.Management stub reads. Each test
 * gets a new repository file holding two printers, one TCP/IP port and three jobs, which is named
 * through WMI_REPOSITORY before any call and deleted afterwards. Tests call the API and then
 * compare the lists it returns, or reread the file with Property, to see what was written.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using XPSDocsPrint;
using Xunit;

namespace XPSDocsPrint.Tests
{
    // WMI_REPOSITORY is process-wide: these tests stay in one class, which xunit runs one test at a time.
    public class PrintAPIClassTests : IDisposable
    {
        /// <summary>
        /// The backslashes and apostrophe in this name mean that a WQL query for it must escape
        /// them to match the stub's quoted-name pattern.
        /// </summary>
        private const string Queue = @"\\srv\Joe's queue";
        /// <summary>
        /// xunit makes a new instance for each test, so each test writes and deletes its own file.
        /// </summary>
        private readonly string repository = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private readonly ComPrintAPIInterface printAPI = new PrintAPIClass();

        public PrintAPIClassTests()
        {
            // Job names take the form printer, id. Queue's job shares id 4 with an Office job, so
            // tests show that jobs are picked by printer and id together. An empty JobStatus
            // stands for a job that is not paused.
            new XElement("Repository",
                new XElement("Win32_Printer", new XAttribute("Name", "Office"), new XAttribute("DeviceID", "Office"), new XAttribute("PortName", "IP_10"),
                    new XAttribute("DriverName", "PCL 6"), new XAttribute("Shared", "True"), new XAttribute("Default", "True")),
                new XElement("Win32_Printer", new XAttribute("Name", Queue), new XAttribute("DeviceID", Queue), new XAttribute("PortName", Queue),
                    new XAttribute("DriverName", "PS"), new XAttribute("Shared", "False"), new XAttribute("Default", "False")),
                new XElement("Win32_TCPIPPrinterPort", new XAttribute("Name", "IP_10")),
                new XElement("Win32_PrintJob", new XAttribute("Name", "Office, 4"), new XAttribute("Document", "report.xps"), new XAttribute("JobStatus", "")),
                new XElement("Win32_PrintJob", new XAttribute("Name", "Office, 7"), new XAttribute("Document", "invoice.xps"), new XAttribute("JobStatus", "")),
                new XElement("Win32_PrintJob", new XAttribute("Name", Queue + ", 4"), new XAttribute("Document", "badges.xps"), new XAttribute("JobStatus", "")))
                .Save(repository);
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", repository);
        }

        public void Dispose()
        {
            File.Delete(repository);
        }

        /// <summary>
        /// Reads the saved file anew; Single throws unless exactly one element of the class has
        /// that exact Name.
        /// </summary>
        private string Property(string className, string name, string property)
        {
            return XDocument.Load(repository).Root.Elements(className).Single(e => (string)e.Attribute("Name") == name).Attribute(property).Value;
        }

        [Fact]
        public void AddRenameAndDeletePrinter()
        {
            Assert.True(printAPI.AddPrinter(@"\\srv\Laser"));
            Assert.True(printAPI.IsPrinterInstalled(@"\\srv\Laser"));
            // The stub appends new connections at the end, so the new printer comes last.
            Assert.Equal(new[] { "Office", Queue, @"\\srv\Laser" }, printAPI.GetPrintersCollection().Cast<string>());

            // The stub rewrites both Name and DeviceID, so afterwards only the new name is found.
            printAPI.RenamePrinter(@"\\srv\Laser", "Laser");
            Assert.False(printAPI.IsPrinterInstalled(@"\\srv\Laser"));
            Assert.True(printAPI.IsPrinterInstalled("Laser"));

            Assert.True(printAPI.DeletePrinter("Laser"));
            Assert.Equal(new[] { "Office", Queue }, printAPI.GetPrintersCollection().Cast<string>());
        }

        [Fact]
        public void SetDefaultPrinterAndWriteItsInfo()
        {
            printAPI.SetDefaultPrinter(Queue);
            Assert.Equal("True", Property("Win32_Printer", Queue, "Default"));
            Assert.Equal("False", Property("Win32_Printer", "Office", "Default"));

            // Console output is captured in a StringWriter and restored before the asserts.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            printAPI.WritePrinterInfoToConsole("Office");
            Console.SetOut(console);
            Assert.Contains("Name : Office", output.ToString());
            Assert.Contains("PortName : IP_10", output.ToString());
            Assert.Contains("Shared : True", output.ToString());
        }

        [Fact]
        public void DeleteTCPIPPrinterPort()
        {
            Assert.True(printAPI.DeleteTCPIPPrinterPort("IP_10"));
            // The first call removed the port, so a second call finds nothing and returns false.
            Assert.False(printAPI.DeleteTCPIPPrinterPort("IP_10"));
        }

        [Fact]
        public void ConnectionNamesAreFoundThroughTheEscaping()
        {
            // Names match without regard to case, but a single leading backslash names another
            // printer.
            Assert.True(printAPI.IsPrinterInstalled(@"\\SRV\joe's queue"));
            Assert.False(printAPI.IsPrinterInstalled(@"\srv\Joe's queue"));
            Assert.True(printAPI.DeletePrinter(Queue));
            Assert.False(printAPI.IsPrinterInstalled(Queue));
        }

        [Fact]
        public void PauseAndResumePrintJob()
        {
            // Lowercase office still finds the Office jobs, in file order, and Queue's job is left
            // out.
            Assert.Equal(new[] { "report.xps", "invoice.xps" }, printAPI.GetPrintJobsCollection("office").Cast<string>());

            Assert.True(printAPI.PausePrintJob("Office", 7));
            Assert.Equal("Paused", Property("Win32_PrintJob", "Office, 7", "JobStatus"));
            Assert.Equal("", Property("Win32_PrintJob", "Office, 4", "JobStatus"));

            Assert.True(printAPI.ResumePrintJob("Office", 7));
            Assert.Equal("", Property("Win32_PrintJob", "Office, 7", "JobStatus"));
        }

        [Fact]
        public void CancelPrintJobsOfOnePrinter()
        {
            // This cancels job 4 of Office only: badges.xps, which is Queue's job 4, is still
            // listed at the end.
            Assert.True(printAPI.CancelPrintJob("Office", 4));
            Assert.Equal(new[] { "invoice.xps" }, printAPI.GetPrintJobsCollection("Office").Cast<string>());

            Assert.True(printAPI.CancelAllPrintJobs("Office"));
            Assert.Empty(printAPI.GetPrintJobsCollection("Office"));
            Assert.Equal(new[] { "badges.xps" }, printAPI.GetPrintJobsCollection(Queue).Cast<string>());
        }

        [Fact]
        public void UnknownPrinterOrJobChangesNothing()
        {
            // The file text must be identical afterwards, so an unknown printer, job or port must
            // not lead to any change.
            string before = File.ReadAllText(repository);
            Assert.False(printAPI.PausePrintJob("Office", 5));
            Assert.False(printAPI.CancelPrintJob("Other", 4));
            Assert.False(printAPI.DeletePrinter("Other"));
            Assert.False(printAPI.DeleteTCPIPPrinterPort("IP_11"));
            Assert.Equal(before, File.ReadAllText(repository));
        }
    }
}
