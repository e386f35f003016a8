/*
 * Keeps a UI Text showing the current language's value for localizedKey. Start subscribes to
 * LanguageManager's language-change event and applies the text once, and OnDestroy unsubscribes
 * only if a manager instance still exists.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace SmartLocalization.Editor
{
    [RequireComponent(typeof(Text))] public class LocalizedText : MonoBehaviour
    {
        private Text textObject;

        public string localizedKey = "INSERT_KEY_HERE";
 
        void Start()
        {
            textObject = GetComponent<Text>();

            LanguageManager languageManager = LanguageManager.Instance;

            languageManager.OnChangeLanguage += OnChangeLanguage;

            // Called directly so the text is set before any language change happens.
            OnChangeLanguage(languageManager);
        }

        void OnDestroy()
        {
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }
 
        void OnChangeLanguage (LanguageManager languageManager)
        {
       	 	textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }      
}
