/*
 * Declares the COM-visible contract for the printing API: printer management through WMI, print
 * job control, and printing XPS files on background threads. Late-bound COM clients call these
 * members through the fixed dispatch IDs.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Specialized;

namespace XPSDocsPrint
{
    /// <summary>
    /// The fixed GUID gives COM clients a stable interface identity across rebuilds, so it must not
    /// change once clients are registered against it.
    /// </summary>
    [GuidAttribute("EDA1F6AC-0780-44AE-A650-F19821925735")]
    public interface ComPrintAPIInterface
    {
        /// <summary>
        /// Each DispId is the number an IDispatch caller uses to reach a member, so renumbering or
        /// reusing one breaks existing late-bound clients.
        /// </summary>
        [DispId(1)]
        bool AddPrinter(String sPrinterName);
        [DispId(2)]
        bool DeletePrinter(String sPrinterName);
        [DispId(3)]
        void RenamePrinter(String sPrinterName, String newName);
        [DispId(4)]
        void SetDefaultPrinter(String sPrinterName);
        [DispId(5)]
        void WritePrinterInfoToConsole(String sPrinterName);
        [DispId(6)]
        bool IsPrinterInstalled(String sPrinterName);
        [DispId(7)]
        bool DeleteTCPIPPrinterPort(string sPortName);
        [DispId(8)]
        StringCollection GetPrintersCollection();
        [DispId(9)]
        StringCollection GetPrintJobsCollection(string printerName);
        [DispId(10)]
        bool PausePrintJob(string printerName, int printJobID);
        [DispId(11)]
        bool ResumePrintJob(string printerName, int printJobID);
        [DispId(12)]
        bool CancelPrintJob(string printerName, int printJobID);
        [DispId(13)]
        bool CancelAllPrintJobs(string printerName);
        [DispId(14)]
        void Instantiate_Print_XPSFiles_InDir_ToDefaultPrintQ_Thread(string directoryPath, bool deleteAfterPrinting);
        /// <summary>
        /// The default of true means the file is deleted after a successful print unless the caller
        /// passes false.
        /// </summary>
        [DispId(15)]
        void Instantiate_Print_XPSFile_ToSpecificPrintQ_Thread(string FilePath, string JobName, string PrintQ, bool deleteAfterPrinting=true);
        [DispId(16)]
        void Instantiate_Print_XPSFile_ToDefaultPrintQ_Thread(string FilePath, string JobName, bool deleteAfterPrinting);
    }
}
