using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using System.Xml;
using System.Text;

namespace NorleRio
{
    /// <summary>
    /// BaseAppSettings Class
    /// </summary>
    public abstract class BaseAppSettings
    {
        /// <summary>
        /// Holds every setting in memory. Nothing reaches the file until Save.
        /// </summary>
        private Hashtable _list = new Hashtable();
        private String _filePath = String.Empty;

        /// <summary>
        /// Base Application Settings
        /// </summary>
        public BaseAppSettings()
        {
            this.ReadConfig(null);
        }
        public BaseAppSettings(string path)
        {
            this.ReadConfig(path);
        }

        private void ReadConfig(string filePath)
        {
            // The default path is the assembly's file with ".config" appended, e.g. App.exe
            // becomes App.exe.config.
            string path = Assembly.GetExecutingAssembly().Location + ".config";
            if (filePath == null)
                filePath = path;

            _filePath = filePath;

            // Cleared first, so a missing file leaves an empty set of settings.
            _list.Clear();
            if (File.Exists(filePath))
            {
                XmlTextReader reader = new XmlTextReader(filePath);
                // No external references such as DTDs are resolved while reading.
                reader.XmlResolver = null;
                try
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            // Any element named add counts, whatever its parent. A repeated key
                            // keeps the last value. A missing value attribute stores null, which
                            // the getters treat as not found.
                            if (reader.Name == "add")
                            {
                                _list[reader.GetAttribute("key")] = reader.GetAttribute("value");
                            }
                        }
                    }
                    reader.Close();
                }
                catch
                {
                    try
                    {
                        reader.Close();
                        File.Delete(filePath);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Change the value of a key
        /// </summary>
        /// <param name="key">key name</param>
        /// <param name="value">key name new value</param>
        public void ChangeKey(String key, Object value)
        {
            _list[key] = value;
        }

        /// <summary>
        /// Remove key from settings
        /// </summary>
        /// <param name="key"></param>
        public void RemoveKey(String key)
        {
            _list.Remove(key);
        }

        /// <summary>
        /// Contain Key in settings check
        /// </summary>
        /// <param name="key">key name</param>
        /// <returns>True:key found ,False: not found</returns>
        public bool ContainsKey(String key)
        {
            return _list.ContainsKey(key);
        }

        /// <summary>
        /// Get Key name and return Default value if not found
        /// </summary>
        /// <param name="key">key name</param>
        /// <param name="defValue">Default value if not found</param>
        /// <returns>Return value</returns>
        public string GetKeyDefault(String key, string defValue)
        {
            object str = _list[key];
            if (str == null)
            {
                // Reading a missing key stores the default, so the next Save writes it to the
                // file.
                ChangeKey(key, defValue);
                return defValue;
            }
            return str.ToString();
        }

        /// <summary>
        /// Get Key name and return Default value if not found
        /// </summary>
        /// <param name="key">key name</param>
        /// <param name="defValue">Default value if not found</param>
        /// <returns>Return value</returns>
        public bool GetKeyDefault(String key, bool defValue)
        {
            bool right = false;
            try
            {
                // True only when the stored text equals "true" ignoring case. Anything else gives
                // false.
                right = GetKeyDefault(key, defValue.ToString()).ToLower() == "true";
            }
            catch
            {
                ChangeKey(key, defValue);
                right = defValue;
            }
            return right;
        }

        /// <summary>
        /// Get Key name and return Default value if not found
        /// </summary>
        /// <param name="key">key name</param>
        /// <param name="defValue">Default value if not found</param>
        /// <returns>Return value</returns>
        public DateTime GetKeyDefault(String key, DateTime defValue)
        {
            DateTime dt = DateTime.MinValue;
            try
            {
                // GetKey stores "" for a missing key, which fails to parse. The default is then
                // stored as a DateTime object.
                dt = DateTime.Parse(GetKey(key));
            }
            catch
            {
                ChangeKey(key, defValue);
                dt = defValue;
            }
            return dt;
        }

        /// <summary>
        /// Get Key name and return Default value (string.empty) if not found
        /// </summary>
        /// <param name="key">key name</param>
        /// <returns>Return value</returns>
        public string GetKey(String key)
        {
            return GetKeyDefault(key, string.Empty);
        }
        /// <summary>
        /// Get the key and translate it to an integer
        /// </summary>
        /// <param name="key"></param>
        /// <returns>An integer of the key's value</returns>
        public int GetKeyInt(String key)
        {
            int num = 0;
            try
            {
                // Unparsable text yields 0 and the stored text stays as it is.
                num = Convert.ToInt32(this.GetKeyDefault(key, "0"));
            }
            catch { }
            return num;
        }
        /// <summary>
        /// Get the key and translate it to an integer
        /// </summary>
        /// <param name="key"></param>
        /// <returns>An long of the key's value</returns>
        public long GetKeyInt64(String key)
        {
            long num = 0;
            try
            {
                num = Convert.ToInt64(this.GetKeyDefault(key, "0"));
            }
            catch { }
            return num;
        }
        /// <summary>
        /// Get the key and translate it to a DateTime
        /// </summary>
        /// <param name="key"></param>
        /// <returns>A DateTime of the key's value</returns>
        public DateTime GetKeyDateTime(String key)
        {
            DateTime dt = DateTime.MinValue;
            try
            {
                // Expects the form yyMMdd_HHmmss. A missing or malformed value yields
                // DateTime.MinValue, and a missing key is stored as "".
                dt = DateTime.ParseExact(this.GetKey(key), "yyMMdd_HHmmss", null);
            }
            catch { }
            return dt;
        }
        /// <summary>
        /// Get Key name and return Default value (int.0) if not found
        /// </summary>
        /// <param name="key">key name</param>
        /// <returns>Return value</returns>
        public int GetKeyDefault(String key, int defValue)
        {
            int right = 0;
            try
            {
                // Unparsable stored text yields 0, not defValue.
                right = Convert.ToInt32(this.GetKeyDefault(key, defValue.ToString()));
            }
            catch { }
            return right;
        }
        /// <summary>
        /// Get Key name and return Default value (double.0) if not found
        /// </summary>
        /// <param name="key">key name</param>
        /// <returns>Return value</returns>
        public double GetKeyDefault(String key, double defValue)
        {
            double right = 0;
            try
            {
                // Both writing the default and parsing use the current culture's number format.
                right = Convert.ToDouble(this.GetKeyDefault(key, defValue.ToString()));
            }
            catch { }
            return right;
        }


        private void WriteConfig(string filePath)
        {
            // we must re-create a new file each time.
            using (StreamWriter writer = File.CreateText(filePath))
            {
                writer.WriteLine("<configuration>");
                writer.WriteLine("\t<appSettings>");
                IDictionaryEnumerator enu = _list.GetEnumerator();
                while (enu.MoveNext())
                {
                    writer.WriteLine("\t\t<add key=\"{0}\" value=\"{1}\" />", SecurityElement.Escape(enu.Key.ToString()), SecurityElement.Escape(Convert.ToString(enu.Value)));
                }
                writer.WriteLine("\t</appSettings>");
                writer.WriteLine("</configuration>");
                writer.Close();
            }
        }

        /// <summary>
        /// Flush to disk.
        /// </summary>
        public void Save()
        {
            WriteConfig(_filePath);
        }

        /// <summary>
        /// Accessor to key string values
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                // Reading a missing key through the indexer stores "" for it.
                return this.GetKeyDefault(propertyName, string.Empty);
            }
            set
            {
                this.ChangeKey(propertyName, value);
            }
        }

        public string ToBase64(string value)
        {
            UTF8Encoding utf = new UTF8Encoding();
            byte[] bValue = utf.GetBytes(value);
            // The UTF-8 bytes of the text, encoded as Base64.
            return Convert.ToBase64String(bValue);
        }
        public string FromBase64(string base64)
        {
            string value = string.Empty;
            // Empty input, or text that is not valid Base64, yields an empty string.
            if (base64.Length > 0)
            {
                try
                {
                    byte[] bValue = Convert.FromBase64String(base64);
                    value = Encoding.UTF8.GetString(bValue, 0, bValue.Length);
                }
                catch { }
            }
            return value;
        }
    }
}
