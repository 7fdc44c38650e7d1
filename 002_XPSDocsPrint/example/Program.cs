/*
 * Lists every printer the print API reports, writes that printer's info, then writes the document
 * name of each of its print jobs, with a blank line after each printer.
 */
using System;
using XPSDocsPrint;

namespace XPSDocsPrintExample
{
    class Program
    {
        private static void Main(string[] args)
        {
            ComPrintAPIInterface printAPI = new PrintAPIClass();
            foreach (string printerName in printAPI.GetPrintersCollection())
            {
                printAPI.WritePrinterInfoToConsole(printerName);
                foreach (string documentName in printAPI.GetPrintJobsCollection(printerName))
                    Console.WriteLine("Print job : " + documentName);
                Console.WriteLine();
            }
        }
    }
}
