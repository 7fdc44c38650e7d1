/*
 * Prints XPS files and manages local or network printers and their jobs. The Instantiate_* entry
 * points start an STA thread that runs the matching Print_* method. That method resolves a print
 * queue, checks the file or directory, and hands each file to a static
 * PrintXPSFile*_UsingPrintDocument helper. The helper opens the XPS package and sends its
 * paginator to a PrintDialog without showing it, and reports success as a bool. The remaining
 * methods query Win32_Printer, Win32_PrintJob and Win32_TCPIPPrinterPort through
 * System.Management. They reuse one ManagementScope field that each WMI call replaces with a new
 * connection.
 */
using System;
using System.Printing;
using System.Collections.Specialized;
using System.Management;
using System.IO;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using System.Windows.Xps.Packaging;
using System.Windows.Documents;
using System.Printing.Interop;

namespace XPSDocsPrint
{
    /// <summary>
    /// Implements the COM interface. The oManagementScope field is shared by the printer methods,
    /// and each of them reconnects it before querying, so no call depends on an earlier one having
    /// run.
    /// </summary>
    [GuidAttribute("ED9AD648-D3B2-4B4D-87BF-A14CF3810567")]
    public class PrintAPIClass : ComPrintAPIInterface
    {
        // scoped at the class level to avoid reconstruction
        private ManagementScope oManagementScope = null;

        [MTAThread]
        /*
         * 
         * 
         *      OUTSIDE C# ALWAYS START WITH THIS
         * 
         * */
        public void Instantiate_Print_XPSFiles_InDir_ToDefaultPrintQ_Thread (string directoryPath, bool deleteAfterPrinting)
        {
            // The lambda captures the arguments, so the worker sees the values passed in. The
            // caller gets no result back, because the outcome is only written to the console.
            Thread PrintThread = new Thread(() => this.Print_XPSFiles_InDir_ToDefaultPrintQ(directoryPath, deleteAfterPrinting));
            // WPF's PrintDialog is a dispatcher object that has to be created on an STA thread.
            // The apartment must be set before Start, or the setting has no effect.
            PrintThread.SetApartmentState(ApartmentState.STA);
            PrintThread.Start();
        }
        /// <summary>
        /// Prints every *.xps file directly inside directoryPath, without searching subfolders, to
        /// the local default queue, one job per file. A file that fails is reported and skipped, so
        /// one bad file does not stop the batch.
        /// </summary>
        public void Print_XPSFiles_InDir_ToDefaultPrintQ(string directoryPath, bool deleteAfterPrinting)
        {
            LocalPrintServer PrintServer = new LocalPrintServer();

            // The default queue is looked up only to report its name. Printing goes through a
            // PrintDialog, which targets the default queue itself.
            PrintQueue defaultPrintQueue = LocalPrintServer.GetDefaultPrintQueue();

            bool isXPSDevice = defaultPrintQueue.IsXpsDevice;
            DirectoryInfo dir = new DirectoryInfo(directoryPath);

            if (!dir.Exists)
            {
                Console.WriteLine("There is no such directory.");
                return;
            }

            // A missing directory or one with no XPS files returns before any job is queued.
            if (dir.GetFiles("*.xps").Length == 0)
            {
                Console.WriteLine("There are no XPS files in the directory.");
                return;
            }

            Console.WriteLine("\n\nThere are {0} xps files in the directory", dir.GetFiles("*.xps").Length);
            Console.WriteLine("Jobs will now be added to the default print queue : {0}.", defaultPrintQueue.Name);
            Console.WriteLine("If the queue is not paused and the printer is working, jobs will begin printing.");

            foreach (FileInfo file in dir.GetFiles("*.xps"))
            {
                // The path is rebuilt from the caller's directory string and the bare file name.
                // For example, "C:\docs" and "a.xps" give "C:\docs\a.xps".
                string filePath = directoryPath + @"\" + file.Name;
                Console.WriteLine("Adding {0} to queue.", filePath);
                try
                {

                    // The helper catches its own exceptions and returns false, so a locked or
                    // unreadable file moves the loop on to the next one.
                    if (!PrintXPSFileToDefaultPrinter_UsingPrintDocument(filePath, file.Name))
                    {
                        Console.WriteLine("\tContinuing with next XPS file.\n");
                        continue;
                    }
                   
                    Console.WriteLine("Done");
                    
                    // Deletion happens only after the helper returns true. A delete failure is
                    // logged without ending the loop.
                    if (deleteAfterPrinting)
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("\n\t{0} could not be deleted. Exception msg : {1}", file.Name, e.Message);
                        }
                    }
                }
                catch (System.Printing.PrintJobException pe)
                {
                    Console.WriteLine("\n\t{0} could not be added to the print queue.", file.Name);
                    // Only a corrupted-package inner message adds the conformance-tool hint. Any
                    // other job failure just gets the generic line.
                    if (pe.InnerException.Message == "File contains corrupted data.")
                        Console.WriteLine("\tIt is not a valid XPS file. Use the isXPS Conformance Tool to debug it.");
                }
                Console.WriteLine("\tContinuing with next XPS file.\n");
            }
        }

        [MTAThread]
        /*
         * 
         * 
         *      OUTSIDE C# ALWAYS START WITH THIS
         * 
         * */
        public void Instantiate_Print_XPSFile_ToSpecificPrintQ_Thread
            (string FilePath, string JobName, string PrintQ, bool deleteAfterPrinting=true)
        {
            // The arguments are reordered here to match the worker's signature of (path, queue,
            // job name), which differs from this method's (path, job name, queue).
            Thread PrintThread = new Thread(() => this.Print_XPSFile_ToSpecificPrintQ(FilePath, PrintQ, JobName, deleteAfterPrinting));
            PrintThread.SetApartmentState(ApartmentState.STA);
            PrintThread.Start();
        }
        /// <summary>
        /// Resolves PrintQ to a queue on either a named print server or the local one, then prints
        /// one file. A queue that cannot be opened or a missing file ends the call with a console
        /// message and no job.
        /// </summary>
        public void Print_XPSFile_ToSpecificPrintQ
            (string FilePath, string PrintQ, string JobName, bool deleteAfterPrinting)
        {

            PrintServer pserver;
            PrintQueue pq;
            bool isXPSDevice;

            // A leading backslash marks a UNC-style name such as "\\srv\LaserA". Any other name is
            // looked up on the local print server.
            if (PrintQ.IndexOf('\\') == 0)
            {
                Console.WriteLine("Identified as a Network Printer : {0}", PrintQ);
                //Network Printer
                char[] splitter = "\\".ToArray<char>();
                // RemoveEmptyEntries drops the empty pieces left by the leading "\\". For
                // "\\srv\LaserA" this gives ["srv", "LaserA"], which become the server "\\srv" and
                // the queue "LaserA".
                string[] str = PrintQ.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                string printServerName = "\\\\" + str.ElementAt(0);
                Console.WriteLine("Print Server Name : {0}", printServerName);

                PrintQ = str.ElementAt(1); // not a path anymore, extract printer name

                pserver = new PrintServer(printServerName);
            }
            else
            {
                //Local Printer elsewhere on the machine.
                pserver = new LocalPrintServer();
            }
            try
            {
                // PrintQueue throws PrintQueueException when no queue of that name exists on the
                // chosen server, and this case returns before the file is checked.
                pq = new PrintQueue(pserver, PrintQ);
            }
            catch (System.Printing.PrintQueueException pqe)
            {
                Console.WriteLine("Exception occured in creating print queue: {0}", pqe.Message);
                return;
            }

            isXPSDevice = pq.IsXpsDevice;

            // print the file
            FileInfo file = new FileInfo(FilePath);

            if (!file.Exists)
            {
                Console.WriteLine("There is no such file.");
                return;
            }
            Console.WriteLine("Adding {0} to {1} queue. share name : {2} ", FilePath, pq.Name, pq.ShareName);
            try
            {
                // This overload prints to the resolved queue object instead of the default queue.
                // A false result returns silently, because the helper has already logged the
                // reason.
                if (!PrintXPSFile_UsingPrintDocument(FilePath, pq, JobName))
                    return;
                Console.WriteLine("Done.");
                // Deletion depends on the print call returning true, not on the job finishing on
                // the device.
                if (deleteAfterPrinting)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("\n\t{0} could not be deleted. Exception msg : {1}", file.Name, e.Message);
                    }
                }
            }
            catch (System.Printing.PrintJobException pe)
            {
                Console.WriteLine("\n\t{0} could not be added to the print queue.", file.Name);
                // The corrupted-data inner message is reported as an invalid XPS file. Any other
                // job exception prints its own message.
                if (pe.InnerException.Message == "File contains corrupted data.")
                        Console.WriteLine("\tIt is not a valid XPS file.");
                else
                    Console.WriteLine("\tmessage : {0}", pe.Message);
                return;
            }
        }

        [MTAThread]
        /*
         * 
         * 
         *      OUTSIDE C# ALWAYS START WITH THIS
         * 
         * */
        public void Instantiate_Print_XPSFile_ToDefaultPrintQ_Thread (string FilePath, string JobName, bool deleteAfterPrinting)
        {
            Thread PrintThread = new Thread(() => this.Print_XPSFile_ToDefaultPrintQ(FilePath, JobName, deleteAfterPrinting));
            PrintThread.SetApartmentState(ApartmentState.STA);
            PrintThread.Start();
        }
        /// <summary>
        /// Single-file version of the directory method. It checks that the file exists, then prints
        /// it through the default-printer helper and optionally deletes it.
        /// </summary>
        public void Print_XPSFile_ToDefaultPrintQ(string FilePath, string JobName, bool deleteAfterPrinting)
        {
            

            LocalPrintServer PrintServer = new LocalPrintServer();
            // The queue is read only so its name and share name can appear in the log line.
            PrintQueue defaultPrintQueue = LocalPrintServer.GetDefaultPrintQueue();
            bool isXPSDevice = defaultPrintQueue.IsXpsDevice;

            FileInfo file = new FileInfo(FilePath);
          
            if (!file.Exists)
            {
                Console.WriteLine("There is no such file.");
                return;
            }
            Console.WriteLine("\nAdding {0} to default queue. Printer : {1}, sharename : {2}.", FilePath,defaultPrintQueue.Name, defaultPrintQueue.ShareName);

            try
            {
                // An empty JobName makes the helper fall back to the file name.
                if (!PrintXPSFileToDefaultPrinter_UsingPrintDocument(FilePath, JobName))
                    return;
                Console.WriteLine("Done adding job");
                if (deleteAfterPrinting)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("\n\t{0} could not be deleted. Exception msg : {1}", file.Name, e.Message);
                    }
                }
            }
            catch (System.Printing.PrintJobException pe)
            {
                Console.WriteLine("\n\t{0} could not be added to the print queue.", file.Name);
                if (pe.InnerException.Message == "File contains corrupted data.")
                        Console.WriteLine("\tIt is not a valid XPS file. Use the isXPS Conformance Tool to debug it.");
                return;
            }
        }

       
        /// <summary>
        /// Prints an XPS package to the default queue without showing a dialog. It returns false
        /// after logging when the file is in use (IOException) or when any other exception occurs.
        /// </summary>
        public static bool PrintXPSFileToDefaultPrinter_UsingPrintDocument(string FilePath, string JobName ="")
        {
            XpsDocument xpsDoc = null;
            try
            { // the reason to wrap this up in a try-catch block is due to the IFilter conformance tool which opens the xps package for filter optimization.
                // we will get an error about the package being used by another process.
                PrintDialog printDialog = new PrintDialog();
                // The page-range settings ask for all pages. They do not affect PrintDocument,
                // which prints the whole paginator.
                printDialog.PageRangeSelection = PageRangeSelection.AllPages;
                printDialog.UserPageRangeEnabled = true;

                FileInfo file = new FileInfo(FilePath);
                // The package is opened with ReadWrite access, so a file that another process
                // holds open fails here with an IOException and a false result.
                xpsDoc = new XpsDocument(FilePath, System.IO.FileAccess.ReadWrite);
                FixedDocumentSequence fxddocseq = xpsDoc.GetFixedDocumentSequence();

                // PrintDocument queues the job straight away, with no dialog shown. The job name
                // is JobName, or the file name when JobName is "", so "C:\x\r.xps" with "" becomes
                // "r.xps".
                printDialog.PrintDocument(fxddocseq.DocumentPaginator, (JobName==""?file.Name:JobName));
            }
            catch (System.IO.IOException ioe)
            {
                Console.WriteLine("The file is being used by some other process.");
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured : {0}", e.Message);
                return false;
            }
            finally
            {
                // Closing in finally releases the package file on both success and failure, so a
                // caller can delete the file afterwards.
                if (xpsDoc != null)
                    xpsDoc.Close();
            }
            return true;
        }

        /// <summary>
        /// Variant that builds the target queue from a server name and a printer name. A null or ""
        /// server means the local print server, and any other value is passed to PrintServer as
        /// given.
        /// </summary>
        public static bool PrintXPSFile_UsingPrintDocument(string FilePath, string PrintServerName, string PrinterName, string JobName="")
        {
            XpsDocument xpsDoc = null;
            try
            { // the reason to wrap this up in a try-catch block is due to the IFilter conformance tool which opens the xps package for filter optimization.
                // we will get an error about the package being used by another process.
                PrintDialog printDialog = new PrintDialog();
                PrintServer pserver;

                if (PrintServerName == null || PrintServerName == "")
                {
                    //local print server
                    pserver = new LocalPrintServer(); 
                }
                else
                    pserver = new PrintServer(PrintServerName);

                // An unknown printer name throws here and is caught below, so the method returns
                // false without opening the file.
                PrintQueue pq = new PrintQueue(pserver, PrinterName);
               
                printDialog.PageRangeSelection = PageRangeSelection.AllPages;
                printDialog.UserPageRangeEnabled = true;
                // Assigning PrintQueue makes PrintDocument send the job to that queue instead of
                // the default one.
                printDialog.PrintQueue = pq;

                FileInfo file = new FileInfo(FilePath);
                xpsDoc = new XpsDocument(FilePath, System.IO.FileAccess.ReadWrite);
                FixedDocumentSequence fxddocseq = xpsDoc.GetFixedDocumentSequence();

                printDialog.PrintDocument(fxddocseq.DocumentPaginator, (JobName==""?file.Name:JobName));
            }
            catch (System.IO.IOException ioe)
            {
                Console.WriteLine("The file is being used by some other process. Exception : {0}", ioe.Message);
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured : {0}", e.Message);
                return false;
            }
            finally
            {
                if (xpsDoc != null)
                    xpsDoc.Close();
            }
            return true;
        }

        /// <summary>
        /// Same flow as the overloads above, except the caller supplies an already resolved queue.
        /// It returns false on any exception and always closes the package.
        /// </summary>
        public static bool PrintXPSFile_UsingPrintDocument(string FilePath, PrintQueue PrintQ, string JobName = "")
        {
            XpsDocument xpsDoc = null;
            try
            {
                PrintDialog printDialog = new PrintDialog();

                printDialog.PageRangeSelection = PageRangeSelection.AllPages;
                printDialog.UserPageRangeEnabled = true;
                printDialog.PrintQueue = PrintQ;

                FileInfo file = new FileInfo(FilePath);
                xpsDoc = new XpsDocument(FilePath, System.IO.FileAccess.ReadWrite);
                FixedDocumentSequence fxddocseq = xpsDoc.GetFixedDocumentSequence();

                printDialog.PrintDocument(fxddocseq.DocumentPaginator, (JobName=="" ? file.Name : JobName));
            }
            catch (System.IO.IOException ioe)
            {
                Console.WriteLine("The file is being used by some other process.");
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured : {0}", e.Message);
                return false;
            }
            finally
            {
                if (xpsDoc != null)
                    xpsDoc.Close();
            }
            return true;
        }

        /// <summary>
        /// Interactive path: the user picks the printer and settings, and the file is printed only
        /// if ShowDialog returns true. Cancelling or closing the dialog does nothing. Exceptions
        /// from opening or printing the file reach the caller.
        /// </summary>
        public static void InvokePrintDialog(string FilePath)
        {
            // The actual printing. 
            PrintDialog printDialog = new PrintDialog();
            printDialog.PageRangeSelection = PageRangeSelection.AllPages;
            printDialog.UserPageRangeEnabled = true;

            FileInfo file = new FileInfo(FilePath);

            // Display the dialog. This returns true if the user presses the Print button.
            Nullable<Boolean> print = printDialog.ShowDialog();
            if (print == true)
            {
                // The package is opened only after the user confirms, so cancelling never touches
                // the file.
                XpsDocument xpsDoc = new XpsDocument(FilePath, System.IO.FileAccess.ReadWrite);
                FixedDocumentSequence fxddocseq = xpsDoc.GetFixedDocumentSequence();

				
                printDialog.PrintDocument(fxddocseq.DocumentPaginator, file.Name);
                xpsDoc.Close();
            }
        }

        /// <summary>
        /// Connects the current user to a printer through the static Win32_Printer method
        /// AddPrinterConnection, usually with a "\\server\printer" name. Success means the call
        /// finished without an exception.
        /// </summary>
        public bool AddPrinter(String sPrinterName)
        {
            try
            {
                // Each call builds and connects a fresh scope on the default WMI namespace and
                // stores it in the shared field.
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                ManagementClass oPrinterManagementClass = new ManagementClass(new ManagementPath("Win32_Printer"), null);
                // GetMethodParameters supplies the input-parameter object that InvokeMethod
                // expects, and only Name is filled in.
                ManagementBaseObject oManagementBaseObject = oPrinterManagementClass.GetMethodParameters("AddPrinterConnection");
                oManagementBaseObject.SetPropertyValue("Name", sPrinterName);
                oPrinterManagementClass.InvokeMethod("AddPrinterConnection", oManagementBaseObject, null);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the first Win32_Printer whose Name matches exactly and returns true. It returns
        /// false when there is no match or when any WMI error occurs, and logs the error.
        /// </summary>
        public bool DeletePrinter(String sPrinterName)
        {
            try
            {
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                SelectQuery oObjectQuery = new SelectQuery();
                // Backslashes and single quotes are escaped for the WQL string literal. For
                // example, "\\srv\P1" is sent as "\\\\srv\\P1", and O'Brien as O\'Brien.
                oObjectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(oManagementScope, oObjectQuery);
                ManagementObjectCollection oCollection = oManagementObjectSearcher.Get();
                // The loop returns inside its first pass, so at most one matching object is
                // deleted.
                if (oCollection.Count != 0)
                {
                    foreach (ManagementObject oManagementObject in oCollection)
                    {
                        oManagementObject.Delete();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured in DeletePrinter : {0}", e.Message);
            }
            return false;
        }

        /// <summary>
        /// Renames the first matching printer by calling the WMI RenamePrinter method with newName.
        /// Zero matches do nothing, and errors are only logged, so the caller cannot tell whether
        /// it worked.
        /// </summary>
        public void RenamePrinter(String sPrinterName, String newName)
        {
            try
            {
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                SelectQuery oObjectQuery = new SelectQuery();
                oObjectQuery.QueryString =
                    "SELECT * FROM Win32_Printer \n\tWHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(oManagementScope, oObjectQuery);
                ManagementObjectCollection oCollection = oManagementObjectSearcher.Get();
                if (oCollection.Count != 0)
                {
                    foreach (ManagementObject oManagementObject in oCollection)
                    {
                        // The Object[] overload passes newName as the method's single input
                        // argument.
                        oManagementObject.InvokeMethod("RenamePrinter", new Object[] {newName});
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured at RenamePrinter : {0}", e.Message);
            }
        }

        /// <summary>
        /// Calls the WMI SetDefaultPrinter method on the first matching printer. This method has no
        /// try/catch, so connection or query errors propagate to the caller, and a name with no
        /// match does nothing.
        /// </summary>
        public void SetDefaultPrinter(String sPrinterName)
        {
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oObjectQuery = new SelectQuery();
            oObjectQuery.QueryString = "SELECT * FROM Win32_Printer WHERE Name = \n\t\t\t'" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
            ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(oManagementScope, oObjectQuery);
            ManagementObjectCollection oCollection = oManagementObjectSearcher.Get();
            if (oCollection.Count != 0)
            {
                foreach (ManagementObject oManagementObject in oCollection)
                {
                    // The array holds the one argument passed to the method.
                    oManagementObject.InvokeMethod("SetDefaultPrinter", new Object[] {sPrinterName});
                    return;
                }
            }
        }
        /// <summary>
        /// Prints the name, port, driver, device ID and shared flag of every printer that matches
        /// the name. Zero matches print nothing, and WMI errors propagate.
        /// </summary>
        public void WritePrinterInfoToConsole(String sPrinterName)
        {
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oObjectQuery = new SelectQuery();
            oObjectQuery.QueryString =
                "SELECT * FROM Win32_Printer \n\tWHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
            ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(oManagementScope, oObjectQuery);
            ManagementObjectCollection oCollection = oManagementObjectSearcher.Get();
        
      
            // A property that comes back null would throw on ToString and stop the listing at that
            // point.
            foreach (ManagementObject oManagementObject in oCollection)
            {
                Console.WriteLine("Name : " + oManagementObject["Name"].ToString());
                Console.WriteLine("PortName : " + oManagementObject["PortName"].ToString());
                Console.WriteLine("DriverName : " + oManagementObject["DriverName"].ToString());
                Console.WriteLine("DeviceID : " + oManagementObject["DeviceID"].ToString());
                Console.WriteLine("Shared : " + oManagementObject["Shared"].ToString());
                Console.WriteLine("---------------------------------------------------------------");
            }

        }

        /// <summary>
        /// Reports whether an exact-name Win32_Printer exists on the default namespace. Connection
        /// or query failures throw rather than return false.
        /// </summary>
        public bool IsPrinterInstalled(String sPrinterName)
        {
            oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
            oManagementScope.Connect();
            SelectQuery oObjectQuery = new SelectQuery();
            oObjectQuery.QueryString =
                "SELECT * FROM Win32_Printer WHERE Name = '" + sPrinterName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
            ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(oManagementScope, oObjectQuery);
            ManagementObjectCollection oCollection = oManagementObjectSearcher.Get();

            // Count runs the query to completion before the comparison is made.
            return (oCollection.Count > 0);
        }

        /// <summary>
        /// Removes the first Win32_TCPIPPrinterPort with the given name. It returns true only when
        /// an object was deleted, and false on no match or error.
        /// </summary>
        public bool DeleteTCPIPPrinterPort(string sPortName)
        {
            try
            {
                oManagementScope = new ManagementScope(ManagementPath.DefaultPath);
                oManagementScope.Connect();
                SelectQuery oObjectQuery = new SelectQuery();
                // Uses the same WQL escaping as the printer queries. The verbatim string changes
                // nothing here, because the literal contains no backslashes.
                oObjectQuery.QueryString = @"SELECT * FROM Win32_TCPIPPrinterPort WHERE Name = '" + sPortName.Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                ManagementObjectSearcher oManagementObjectSearcher = new ManagementObjectSearcher(oManagementScope, oObjectQuery);
                ManagementObjectCollection oCollection = oManagementObjectSearcher.Get();
                if (oCollection.Count != 0)
                {
                    foreach (ManagementObject oManagementObject in oCollection)
                    {
                        oManagementObject.Delete();
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occured in DeleteTCPIPPrinterPort : {0}", e.Message);
            }
            return false;
        }
        /// <summary>
        /// Lists the names of all printers, using the searcher's default scope rather than the
        /// shared field. Any exception is swallowed, so the caller gets whatever names were added
        /// before the failure, possibly none.
        /// </summary>
        public StringCollection GetPrintersCollection()
        {
            StringCollection oStringCollection = new StringCollection();
            string query = "SELECT * FROM Win32_Printer";
            try
            {
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection moCollection = moSearcher.Get();

                foreach (ManagementObject mo in moCollection)
                {
                    oStringCollection.Add(mo.Properties["Name"].Value.ToString());
                }
            }
            catch (Exception)
            {
            }
            return oStringCollection;
        }
        /// <summary>
        /// Returns the document names, not job IDs, of all jobs queued on printerName. It matches
        /// case-insensitively against the printer part of each job's Name, and WMI errors
        /// propagate.
        /// </summary>
        public StringCollection GetPrintJobsCollection(string printerName)
        {
            StringCollection oStringCollection = new StringCollection();
            string query = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection moCollection = moSearcher.Get();

            foreach (ManagementObject mo in moCollection)
            {
                string name = (mo.Properties["Name"].Value.ToString());
                // Win32_PrintJob names have the form "printer, id". For "LaserA, 12" the printer
                // part is "LaserA".
                string jobPrinterName = name.Split(Convert.ToChar(","))[0];
                string documentName = mo.Properties["Document"].Value.ToString();
                // The case-insensitive Compare means "lasera" also matches "LaserA".
                if (string.Compare(jobPrinterName, printerName, true) == 0)
                {
                    oStringCollection.Add(documentName);
                }
            }
            return oStringCollection;
        }
        /// <summary>
        /// Pauses the job with the given ID on the named printer. It returns true once it finds a
        /// match and false when no job matches.
        /// </summary>
        public bool PausePrintJob(string printerName, int printJobID)
        {
            bool result = false;
            string query = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection moCollection = moSearcher.Get();

            foreach ( ManagementObject mo in moCollection)
            {
                string name = (mo.Properties["Name"].Value.ToString());
                string jobPrinterName = name.Split(Convert.ToChar(","))[0];
                // Convert.ToInt32 accepts the leading space after the comma, so " 12" parses to
                // 12. A name without a comma throws here.
                int jobId = Convert.ToInt32(name.Split(Convert.ToChar(","))[1]);
                string documentName = mo.Properties["Document"].Value.ToString();
                if (string.Compare(jobPrinterName, printerName, true) == 0)
                {
                    // Job IDs can repeat across printers, so both the printer and the ID must
                    // match.
                    if (jobId == printJobID)
                    {
                        // Pause takes no input arguments, so null is passed. The loop stops at the
                        // first match.
                        mo.InvokeMethod("Pause", null);
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors PausePrintJob but calls Resume. The same parsing and matching rules apply, and
        /// it returns false when no job matches.
        /// </summary>
        public bool ResumePrintJob(string printerName, int printJobID)
        {
            bool result = false;
            string query = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection moCollection = moSearcher.Get();

            foreach (ManagementObject mo in moCollection)
            {
                string name = (mo.Properties["Name"].Value.ToString());
                string jobPrinterName = name.Split(Convert.ToChar(","))[0];
                int jobId = Convert.ToInt32(name.Split(Convert.ToChar(","))[1]);
                string documentName = mo.Properties["Document"].Value.ToString();
                if (string.Compare(jobPrinterName, printerName, true) == 0)
                {
                    if (jobId == printJobID)
                    {
                        // Passes null because Resume takes no input arguments, and breaks after
                        // the first match.
                        mo.InvokeMethod("Resume", null);
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Cancels one job by deleting its Win32_PrintJob instance. It uses the same printer and ID
        /// matching as the pause and resume methods.
        /// </summary>
        public bool CancelPrintJob(string printerName, int printJobID)
        {
            bool result = false;
            string query = "SELECT * FROM Win32_PrintJob";
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(query);
            ManagementObjectCollection moCollection = moSearcher.Get();

            foreach (ManagementObject mo in moCollection)
            {
                string name = (mo.Properties["Name"].Value.ToString());
                string jobPrinterName = name.Split(Convert.ToChar(","))[0];
                int jobId = Convert.ToInt32(name.Split(Convert.ToChar(","))[1]);
                string documentName = mo.Properties["Document"].Value.ToString();
                if (string.Compare(jobPrinterName, printerName, true) == 0)
                {
                    if (jobId == printJobID)
                    {
                        // Deleting the instance removes the job from its queue.
                        mo.Delete();
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Deletes every job whose printer part matches printerName, case-insensitively. It returns
        /// true when the loop completes, even if nothing matched.
        /// </summary>
        public bool CancelAllPrintJobs(string printerName)
        {
            try
            {
                string query = "SELECT * FROM Win32_PrintJob";
                ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(query);
                ManagementObjectCollection moCollection = moSearcher.Get();

                foreach (ManagementObject mo in moCollection)
                {
                    string name = (mo.Properties["Name"].Value.ToString());
                    string jobPrinterName = name.Split(Convert.ToChar(","))[0];
                    int jobId = Convert.ToInt32(name.Split(Convert.ToChar(","))[1]);
                    string documentName = mo.Properties["Document"].Value.ToString();
                    if (string.Compare(jobPrinterName, printerName, true) == 0)
                    {
                        // There is no break here, unlike the single-job methods, so every matching
                        // job is deleted.
                        mo.Delete();
                    }
                }
            }
            catch(Exception)
            {
                // An exception partway through leaves the jobs already deleted removed and the
                // rest untouched, and still returns false.
                return false;
            }

            return true;
        }
    }
}
