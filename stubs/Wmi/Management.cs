// Stand-in for WMI (System.Management), which these machines lack: it serves the instances of a WMI
// class from the plain text file that the environment variable WMI_REPOSITORY names, read at each
// query. A line "[ClassName]" starts an instance of that class; each "Property=Value" line after it
// sets a property, True and False read as booleans and all else as text; blank lines are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(className);
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string className;

        public ManagementObjectSearcher(string scope, string queryString)
        {
            string[] words = queryString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Scope, selected columns and any WHERE clause are ignored here, and every instance of
            // the class after FROM comes back; WMI filters by the query.
            className = words[Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase)) + 1];
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(className);
        }
    }

    public class ManagementObjectCollection : IDisposable
    {
        private readonly List<ManagementObject> instances = new List<ManagementObject>();

        internal ManagementObjectCollection(string className)
        {
            ManagementObject current = null;
            foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("WMI_REPOSITORY")).Where(l => l.Trim().Length > 0))
            {
                if (line.StartsWith("["))
                {
                    current = new ManagementObject();
                    if (line.Trim().Trim('[', ']').Equals(className, StringComparison.OrdinalIgnoreCase))
                        instances.Add(current);
                    continue;
                }
                int eq = line.IndexOf('=');
                string value = line.Substring(eq + 1);
                // Values are only strings or booleans in this stub, while WMI gives each property
                // its own type, such as UInt32.
                current.properties[line.Substring(0, eq).Trim()] = value == "True" ? true : value == "False" ? (object)false : value;
            }
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(instances.GetEnumerator());
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IDisposable
        {
            private List<ManagementObject>.Enumerator inner;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator inner)
            {
                this.inner = inner;
            }

            public ManagementObject Current
            {
                get { return inner.Current; }
            }

            public bool MoveNext()
            {
                return inner.MoveNext();
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementObject : IDisposable
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get
            {
                object value;
                // A missing property gives null in this stub, while System.Management throws a
                // ManagementException.
                properties.TryGetValue(propertyName, out value);
                return value;
            }
        }

        public object GetPropertyValue(string propertyName)
        {
            return this[propertyName];
        }

        public void Dispose()
        {
        }
    }
}
