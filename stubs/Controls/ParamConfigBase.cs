// Stand-in for the client framework's settings store: a settings object is saved as an XML file
// under a key, in the folder named by STRATEGYMONITOR_SETTINGS (default: a folder in the user's
// application data).
using System;
using System.IO;
using System.Xml.Serialization;

namespace AMF.Common
{
    public abstract class ParamConfigBase<T> where T : ParamConfigBase<T>, new()
    {
        private static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STRATEGYMONITOR_SETTINGS");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "StrategyMonitor");
                }
                return dir;
            }
        }

        private static string FileOf(string key)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                key = key.Replace(c, '_');
            }
            return Path.Combine(Folder, key + ".xml");
        }

        /// <summary>The settings saved under the key, or defaults when none were saved.</summary>
        public T Read(string key)
        {
            string file = FileOf(key);
            if (!File.Exists(file))
            {
                return new T();
            }
            using (FileStream stream = File.OpenRead(file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public void Save(T obj, string key)
        {
            Directory.CreateDirectory(Folder);
            using (FileStream stream = File.Create(FileOf(key)))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
            }
        }
    }
}
