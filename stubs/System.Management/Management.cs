// Stand-in for Windows' WMI service, which System.Management talks to and which is not
// on this machine: the instances of Win32_Printer, Win32_PrintJob and Win32_TCPIPPrinterPort
// live in the XML file that WMI_REPOSITORY names, one element per instance and one attribute
// per property. The file is read on each query and written back on each change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Management
{
    public class ObjectGetOptions
    {
    }

    public class InvokeMethodOptions
    {
    }

    public class ManagementPath
    {
        public static ManagementPath DefaultPath = new ManagementPath(@"\\.\root\cimv2");
        internal string Path;

        public ManagementPath(string path)
        {
            Path = path;
        }
    }

    public class ManagementScope
    {
        /// <summary>
        /// The path is ignored and Connect only reads the repository file, whereas the real class
        /// connects to the WMI namespace that the path names.
        /// </summary>
        public ManagementScope(ManagementPath path)
        {
        }

        public void Connect()
        {
            ManagementObjectSearcher.LoadRepository();
        }
    }

    public class SelectQuery
    {
        public string QueryString { get; set; }
    }

    public class PropertyData
    {
        public object Value;
    }

    public class ManagementBaseObject
    {
        internal XElement Instance;

        public object this[string propertyName]
        {
            // Every value is the attribute's string, so Shared and Default read as True or False
            // text rather than the Boolean that real WMI returns.
            get { return Properties[propertyName].Value; }
        }

        public Dictionary<string, PropertyData> Properties
        {
            get { return Instance.Attributes().ToDictionary(a => a.Name.LocalName, a => new PropertyData { Value = a.Value }, StringComparer.OrdinalIgnoreCase); }
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            Instance.SetAttributeValue(propertyName, propertyValue);
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        public void Delete()
        {
            XDocument repository = Instance.Document;
            Instance.Remove();
            ManagementObjectSearcher.SaveRepository(repository);
        }

        /// <summary>
        /// Unlike the real method, which returns the WMI method's result, this returns nothing and
        /// picks the change by method name alone, for any class.
        /// </summary>
        public void InvokeMethod(string methodName, object[] args)
        {
            if (methodName == "RenamePrinter")
            {
                Instance.SetAttributeValue("Name", args[0]);
                Instance.SetAttributeValue("DeviceID", args[0]);
            }
            else if (methodName == "SetDefaultPrinter")
            {
                foreach (XElement printer in Instance.Document.Root.Elements(Instance.Name))
                    printer.SetAttributeValue("Default", (printer == Instance).ToString());
            }
            else if (methodName == "Pause" || methodName == "Resume")
                Instance.SetAttributeValue("JobStatus", methodName == "Pause" ? "Paused" : "");
            else
                throw new ArgumentException("Invalid method " + methodName);
            ManagementObjectSearcher.SaveRepository(Instance.Document);
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass(ManagementPath path, ObjectGetOptions options)
        {
            Instance = new XElement(path.Path);
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject { Instance = new XElement(methodName) };
        }

        public void InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (Instance.Name != "Win32_Printer" || methodName != "AddPrinterConnection")
                throw new ArgumentException("Invalid method " + methodName);
            string name = (string)inParameters.Instance.Attribute("Name");
            XDocument repository = ManagementObjectSearcher.LoadRepository();
            repository.Root.Add(new XElement("Win32_Printer", new XAttribute("Name", name), new XAttribute("DeviceID", name),
                new XAttribute("PortName", name), new XAttribute("DriverName", ""), new XAttribute("Shared", "False")));
            ManagementObjectSearcher.SaveRepository(repository);
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObjectSearcher
    {
        /// <summary>
        /// Only SELECT * FROM a class, optionally with WHERE Name = a quoted string, is understood,
        /// whereas real WQL accepts far more.
        /// </summary>
        private static readonly Regex Wql = new Regex(@"^\s*SELECT\s+\*\s+FROM\s+(\w+)(\s+WHERE\s+Name\s*=\s*'((\\.|[^\\'])*)')?\s*$", RegexOptions.IgnoreCase);
        private string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectSearcher(ManagementScope scope, SelectQuery query)
        {
            queryString = query.QueryString;
        }

        public ManagementObjectCollection Get()
        {
            Match match = Wql.Match(queryString);
            if (!match.Success)
                throw new ArgumentException("Invalid query " + queryString);
            string name = Regex.Replace(match.Groups[3].Value, @"\\(.)", "$1");
            ManagementObjectCollection collection = new ManagementObjectCollection();
            foreach (XElement instance in LoadRepository().Root.Elements())
            {
                if (string.Equals(instance.Name.LocalName, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase)
                    && (!match.Groups[2].Success || string.Equals((string)instance.Attribute("Name"), name, StringComparison.OrdinalIgnoreCase)))
                    collection.Add(new ManagementObject { Instance = instance });
            }
            return collection;
        }

        internal static XDocument LoadRepository()
        {
            return XDocument.Load(Environment.GetEnvironmentVariable("WMI_REPOSITORY"));
        }

        internal static void SaveRepository(XDocument repository)
        {
            repository.Save(Environment.GetEnvironmentVariable("WMI_REPOSITORY"));
        }
    }
}
