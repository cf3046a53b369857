using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace org.torletix.controls.util
{
    /// <summary>
    /// Settings of the current user, one "key=value" line each, kept in a file in the local
    /// application data folder named after the product. Read on first use, written on each SetProp.
    /// </summary>
    public class ProppyManager
    {
        private static ProppyManager _instance;
        private readonly string _fileName;
        private readonly Dictionary<string, string> _props = new Dictionary<string, string>();

        private ProppyManager()
        {
            _fileName = Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName),
                Application.ProductName + ".props");
            if (File.Exists(_fileName))
            {
                // Values never hold "=", so the last one separates key and value.
                foreach (var line in File.ReadAllLines(_fileName).Where(l => l.Contains("=")))
                {
                    var pos = line.LastIndexOf("=");
                    _props[line.Substring(0, pos)] = line.Substring(pos + 1);
                }
            }
        }

        public static ProppyManager Instance
        {
            get { return _instance ?? (_instance = new ProppyManager()); }
        }

        public void SetProp(string key, int value)
        {
            _props[key] = value.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            File.WriteAllLines(_fileName, _props.Select(p => p.Key + "=" + p.Value));
        }

        public T GetProp<T>(string key, T defaultValue)
        {
            string value;
            if (!_props.TryGetValue(key, out value))
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
