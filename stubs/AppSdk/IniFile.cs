// Stand-in for AppSdk's IniFile: reads and writes one INI file in UTF-8 through ini-parser.
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

namespace AppSdk
{
    public class IniFile
    {
        private readonly string path;
        private readonly FileIniDataParser parser = new FileIniDataParser();

        public IniFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// A missing file, section or key reads as "".
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            KeyDataCollection keys = parser.ReadFile(path, Encoding.UTF8)[section];
            return (keys == null ? null : keys[key]) ?? "";
        }

        /// <summary>
        /// Creates the file, the section or the key as needed and keeps every other value.
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            IniData data = File.Exists(path) ? parser.ReadFile(path, Encoding.UTF8) : new IniData();
            data.Sections.AddSection(section);
            data[section][key] = value;
            parser.WriteFile(path, data, Encoding.UTF8);
        }
    }
}
