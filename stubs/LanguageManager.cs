// Stand-in for SmartLocalization's LanguageManager: a small working replacement that reads
// Localization/<code>.txt (one key=value a line) from the program's folder.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject("LanguageManager");
                    instance = go.AddComponent<LanguageManager>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        public string LoadedLanguage { get; private set; }

        public void ChangeLanguage(string languageCode)
        {
            string path = Path.Combine(System.AppContext.BaseDirectory, "Localization", languageCode + ".txt");
            if (!File.Exists(path)) return;
            texts.Clear();
            foreach (string line in File.ReadAllLines(path))
            {
                int i = line.IndexOf('=');
                if (i > 0) texts[line.Substring(0, i)] = line.Substring(i + 1);
            }
            LoadedLanguage = languageCode;
        }

        public string GetTextValue(string key)
        {
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : null;
        }
    }
}
