// 替身（stand-in）：Mono 下代替 Windows 的 WMI 服务。Mono 自带的 System.Management 只是空壳，
// GetInstances() 抛出 NotImplementedException。本程序集只含 CommonFunctions.GetCPUID 编译后调用的成员，
// 从 /proc/cpuinfo 读出处理器，运行时经 MONO_PATH 先于 GAC 载入。
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace System.Management
{
    /// <summary>
    /// WMI 类，只认 Win32_Processor
    /// </summary>
    public class ManagementClass
    {
        private readonly string _path;

        public ManagementClass(string path)
        {
            _path = path;
        }

        /// <summary>
        /// 返回该类的实例；Win32_Processor 为 /proc/cpuinfo 中的每个处理器一个，其他类没有实例
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> list = new List<ManagementObject>();
            // Only Win32_Processor yields instances here, one per processor block read from
            // /proc/cpuinfo, and any other class name gives an empty collection, whereas the real
            // class queries WMI.
            if (_path == "Win32_Processor")
            {
                foreach (Dictionary<string, string> cpu in ReadCpuInfo("/proc/cpuinfo"))
                {
                    ManagementObject mo = new ManagementObject();
                    // Only ProcessorId is set, while WMI fills many more properties, and it is
                    // built from cpuinfo fields rather than from WMI. On x86 family, model and
                    // stepping are packed at bits 16, 8 and 0, so family 6, model 158, stepping 10
                    // gives 0000000000069E0A.
                    mo.Properties.Add("ProcessorId", ProcessorId(cpu));
                    list.Add(mo);
                }
            }
            return new ManagementObjectCollection(list);
        }

        /// <summary>
        /// 按空行分段，每个含 processor 的段为一个处理器
        /// </summary>
        private static List<Dictionary<string, string>> ReadCpuInfo(string fileName)
        {
            List<Dictionary<string, string>> cpus = new List<Dictionary<string, string>>();
            Dictionary<string, string> cpu = null;
            foreach (string line in File.ReadAllLines(fileName))
            {
                int i = line.IndexOf(':');
                if (i < 0)
                {
                    cpu = null;
                    continue;
                }
                string key = line.Substring(0, i).Trim();
                if (key == "processor")
                {
                    cpu = new Dictionary<string, string>();
                    cpus.Add(cpu);
                }
                if (cpu != null) cpu[key] = line.Substring(i + 1).Trim();
            }
            return cpus;
        }

        /// <summary>
        /// 由处理器的识别号组成 16 位大写十六进制：x86 为 family、model、stepping，Arm 为 MIDR 的各段
        /// </summary>
        private static string ProcessorId(Dictionary<string, string> cpu)
        {
            long id;
            if (cpu.ContainsKey("CPU implementer"))
                id = Number(cpu, "CPU implementer") << 24 | Number(cpu, "CPU variant") << 20
                    | Number(cpu, "CPU part") << 4 | Number(cpu, "CPU revision");
            else
                id = Number(cpu, "cpu family") << 16 | Number(cpu, "model") << 8 | Number(cpu, "stepping");
            return id.ToString("X16");
        }

        private static long Number(Dictionary<string, string> cpu, string key)
        {
            string s;
            long n;
            if (!cpu.TryGetValue(key, out s)) return 0;
            if (s.StartsWith("0x"))
                return long.TryParse(s.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n) ? n : 0;
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
        }
    }

    public class ManagementBaseObject
    {
        private readonly PropertyDataCollection _properties = new PropertyDataCollection();

        public PropertyDataCollection Properties
        {
            get { return _properties; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementObjectCollection : IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(_objects.GetEnumerator());
        }

        public void Dispose()
        {
            _objects.Clear();
        }

        public class ManagementObjectEnumerator : IDisposable
        {
            private List<ManagementObject>.Enumerator _inner;

            internal ManagementObjectEnumerator(List<ManagementObject>.Enumerator inner)
            {
                _inner = inner;
            }

            public bool MoveNext()
            {
                return _inner.MoveNext();
            }

            public ManagementBaseObject Current
            {
                get { return _inner.Current; }
            }

            public void Dispose()
            {
                _inner.Dispose();
            }
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> _items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, object value)
        {
            _items[name] = new PropertyData(value);
        }

        public PropertyData this[string propertyName]
        {
            get { return _items[propertyName]; }
        }
    }

    public class PropertyData
    {
        private readonly object _value;

        internal PropertyData(object value)
        {
            _value = value;
        }

        public object Value
        {
            get { return _value; }
        }
    }
}
