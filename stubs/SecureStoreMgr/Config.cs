// Stand-in for the middleware's configuration: key=value lines in the ini file that
// SECURESTORE_INI names (else SecureStore.ini beside this library); a missing key reads as its
// default and every set writes the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SecureStoreMgr
{
	public enum CustomerCode { NONE, PELVARIO, BRALELIA }

	public class Config
	{
		public string IniFile
		{
			get
			{
				return Environment.GetEnvironmentVariable("SECURESTORE_INI")
					?? Path.Combine(Path.GetDirectoryName(typeof(Config).Assembly.Location), "SecureStore.ini");
			}
		}

		private Dictionary<string, string> Read()
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			if (File.Exists(IniFile))
				foreach (string line in File.ReadAllLines(IniFile).Where(l => l.Contains("=")))
					values[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
			return values;
		}

		private string Get(string key, string value)
		{
			string found;
			return Read().TryGetValue(key, out found) ? found : value;
		}

		private void Set(string key, object value)
		{
			Dictionary<string, string> values = Read();
			values[key] = value is bool ? ((bool)value ? "1" : "0") : value.ToString();
			File.WriteAllLines(IniFile, values.Select(v => v.Key + "=" + v.Value));
		}

		public CustomerCode CustomerCode
		{
			get { return (CustomerCode)Enum.Parse(typeof(CustomerCode), Get("CustomerCode", "NONE")); }
		}

		public string Version
		{
			get { return Get("Version", "1.0"); }
		}

		public bool SimpleRequest
		{
			get { return Get("SimpleRequest", "0") == "1"; }
		}

		public int KeyboardType
		{
			get { return int.Parse(Get("KeyboardType", "0")); }
			set { Set("KeyboardType", value); }
		}

		public int KeyboardSize
		{
			get { return int.Parse(Get("KeyboardSize", "0")); }
			set { Set("KeyboardSize", value); }
		}

		public bool RememberPinChecked
		{
			get { return Get("RememberPinChecked", "0") == "1"; }
			set { Set("RememberPinChecked", value); }
		}

		public bool RememberPinEnable
		{
			get { return Get("RememberPinEnable", "0") == "1"; }
			set { Set("RememberPinEnable", value); }
		}

		public bool PresetRememberPin
		{
			get { return Get("PresetRememberPin", "0") == "1"; }
		}

		public int LogLevel
		{
			get { return int.Parse(Get("LogLevel", "0")); }
			set { Set("LogLevel", value); }
		}

		public string LogFile
		{
			get { return Get("LogFile", Path.Combine(Path.GetTempPath(), "SecureStore.log")); }
		}
	}
}
