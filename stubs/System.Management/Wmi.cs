// Stand-in for the Windows WMI service behind System.Management, with only the members the tools call.
// It reads the instances of $STANDIN_HOST/wmi.xml once per run (format in the README) and answers
// "SELECT <properties or *> FROM <class> [WHERE [(]<property> = '<value>'[)]]" from them.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }

    public class ConnectionOptions { }

    public class ManagementScope
    {
        /// <summary>
        /// The path and options are ignored, and Connect only loads the instances of wmi.xml, where
        /// the real scope connects to the WMI namespace at that path.
        /// </summary>
        public ManagementScope(string path, ConnectionOptions options) { }
        public void Connect() { Repository.Load(); }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString) { QueryString = queryString; }
        public string QueryString { get; }
    }

    public class SelectQuery : ObjectQuery
    {
        public SelectQuery(string queryString) : base(queryString) { }
    }

    public class ManagementObjectSearcher
    {
        readonly ObjectQuery query;
        public ManagementObjectSearcher(string queryString) : this(null, new ObjectQuery(queryString)) { }
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) { this.query = query; }
        public ManagementObjectCollection Get() => Repository.Query(query.QueryString);
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> items;
        internal ManagementObjectCollection(IEnumerable<ManagementObject> items) { this.items = items.ToList(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class ManagementBaseObject
    {
        // WMI property names match case-insensitively; a property the instance lacks reads as null.
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public object this[string propertyName]
        {
            // Real System.Management throws a ManagementException when a property the class lacks
            // is read.
            get { object value; return Properties.TryGetValue(propertyName, out value) ? value : null; }
            set { Properties[propertyName] = value; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal string ClassName;
        public ManagementBaseObject GetMethodParameters(string methodName) => new ManagementBaseObject();

        // The setters' methods only copy their in-parameters onto the instance.
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            foreach (var p in inParameters.Properties) this[p.Key] = p.Value;
            // Returns null, where the real call returns an object that holds the method's
            // out-parameters, such as ReturnValue.
            return null;
        }
    }

    public class ManagementClass
    {
        readonly string className;
        public ManagementClass(string path) { className = path; }
        public ManagementObjectCollection GetInstances() => new ManagementObjectCollection(Repository.Instances(className));
    }

    public static class ManagementDateTimeConverter
    {
        // DMTF datetime yyyyMMddHHmmss.ffffff+UUU (UUU: the offset from UTC in minutes) to local time.
        public static DateTime ToDateTime(string dmtfDate)
        {
            var time = DateTime.ParseExact(dmtfDate.Substring(0, 21), "yyyyMMddHHmmss.ffffff", CultureInfo.InvariantCulture);
            var offset = int.Parse(dmtfDate.Substring(21), CultureInfo.InvariantCulture);
            return DateTime.SpecifyKind(time.AddMinutes(-offset), DateTimeKind.Utc).ToLocalTime();
        }
    }

    static class Repository
    {
        static List<ManagementObject> all;
        static readonly Regex Wql = new Regex(@"^\s*SELECT\s+(?<props>.+?)\s+FROM\s+(?<class>\w+)(\s+WHERE\s+\(?\s*(?<prop>\w+)\s*=\s*'(?<value>(\\.|[^'\\])*)'\s*\)?)?\s*$", RegexOptions.IgnoreCase);

        // One element per instance, named after its class: scalar properties as attributes,
        // each item of an array property as a child element named after the property.
        internal static void Load()
        {
            if (all != null) return;
            var host = Environment.GetEnvironmentVariable("STANDIN_HOST");
            if (string.IsNullOrEmpty(host) || !File.Exists(Path.Combine(host, "wmi.xml")))
                throw new ManagementException("The WMI service is unreachable: STANDIN_HOST (" + host + ") holds no wmi.xml.");
            all = XElement.Load(Path.Combine(host, "wmi.xml")).Elements().Select(e =>
            {
                var o = new ManagementObject { ClassName = e.Name.LocalName };
                // Scalars are strings and arrays are string arrays here, whereas WMI gives typed
                // values, such as Boolean for IPEnabled and UInt32 for TcpipNetbiosOptions.
                foreach (var a in e.Attributes()) o[a.Name.LocalName] = a.Value;
                foreach (var items in e.Elements().GroupBy(c => c.Name.LocalName)) o[items.Key] = items.Select(c => c.Value).ToArray();
                return o;
            }).ToList();
        }

        internal static IEnumerable<ManagementObject> Instances(string className)
        {
            Load();
            return all.Where(o => string.Equals(o.ClassName, className, StringComparison.OrdinalIgnoreCase));
        }

        internal static ManagementObjectCollection Query(string wql)
        {
            var m = Wql.Match(wql);
            if (!m.Success) throw new ManagementException("Invalid query: " + wql);
            var found = Instances(m.Groups["class"].Value);
            if (m.Groups["prop"].Success)
            {
                var value = Regex.Replace(m.Groups["value"].Value, @"\\(.)", "$1");
                found = found.Where(o => string.Equals(o[m.Groups["prop"].Value] as string, value, StringComparison.OrdinalIgnoreCase));
            }
            var props = m.Groups["props"].Value.Trim();
            if (props != "*")
                found = found.Select(o =>
                {
                    var selected = new ManagementObject { ClassName = o.ClassName };
                    foreach (var name in props.Split(',')) selected[name.Trim()] = o[name.Trim()];
                    return selected;
                });
            return new ManagementObjectCollection(found);
        }
    }
}
