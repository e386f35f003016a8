// Replacement for the SmartLocalization LanguageManager: loads key=value language files from Resources/Languages.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

        public event ChangeLanguageEventHandler OnChangeLanguage;

        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        static LanguageManager() { Host.Resetting += () => instance = null; }

        LanguageManager() { Load("en"); }

        public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

        public static bool HasInstance { get { return instance != null; } }

        public void ChangeLanguage(string code)
        {
            if (Load(code)) OnChangeLanguage?.Invoke(this);
        }

        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out string value) ? value : null;
        }

        bool Load(string code)
        {
            TextAsset file = Resources.Load<TextAsset>("Languages/" + code);
            if (file == null) return false;
            texts.Clear();
            foreach (string line in file.text.Split('\n'))
            {
                int i = line.IndexOf('=');
                if (i > 0) texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            return true;
        }
    }
}
