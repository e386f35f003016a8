/*
 * Maps Unity's reported system language to a short language code with a single switch, writes the
 * result to the log and returns it. Any enum member without a case keeps the initial value "en".
 */
using UnityEngine;

public class LanguageHelper {

    public static string Get2LetterISOCodeFromSystemLanguage() {
        SystemLanguage systemLanguage = Application.systemLanguage;
        // Languages without a case fall back to English, like Unknown.
        string languageString = "en";
        // Each case only assigns a string literal. Callers get exactly these spellings, so any
        // table keyed by language code must use the same strings.
        switch (systemLanguage) {
            case SystemLanguage.Afrikaans: {
                languageString = "af";
                break;
            }
            case SystemLanguage.Arabic: {
                languageString = "ar";
                break;
            }
            case SystemLanguage.Basque: {
                languageString = "eu";
                break;
            }
            case SystemLanguage.Belarusian: {
                languageString = "by";
                break;
            }
            case SystemLanguage.Bulgarian: {
                languageString = "bg";
                break;
            }
            case SystemLanguage.Catalan: {
                languageString = "ca";
                break;
            }
            // Only the plain Chinese member maps to "zh". Any more specific Chinese variant the
            // enum may define has no case here and returns "en".
            case SystemLanguage.Chinese: {
                languageString = "zh";
                break;
            }
            case SystemLanguage.Czech: {
                languageString = "cs";
                break;
            }
            case SystemLanguage.Danish: {
                languageString = "ds";
                break;
            }
            case SystemLanguage.Dutch: {
                languageString = "nl";
                break;
            }
            case SystemLanguage.English: {
                languageString = "en";
                break;
            }
            case SystemLanguage.Estonian: {
                languageString = "et";
                break;
            }
            case SystemLanguage.Faroese: {
                languageString = "fo";
                break;
            }
            case SystemLanguage.Finnish: {
                languageString = "fi";
                break;
            }
            case SystemLanguage.French: {
                languageString = "fr";
                break;
            }
            case SystemLanguage.German: {
                languageString = "de";
                break;
            }
            case SystemLanguage.Greek: {
                languageString = "el";
                break;
            }
            // "iw" is the older ISO 639 code for Hebrew. A lookup expecting "he" will not match
            // it.
            case SystemLanguage.Hebrew: {
                languageString = "iw";
                break;
            }
            case SystemLanguage.Hungarian: {
                languageString = "hu";
                break;
            }
            case SystemLanguage.Icelandic: {
                languageString = "is";
                break;
            }
            // "in" is the older ISO 639 code for Indonesian. A lookup expecting "id" will not
            // match it.
            case SystemLanguage.Indonesian: {
                languageString = "in";
                break;
            }
            case SystemLanguage.Italian: {
                languageString = "it";
                break;
            }
            case SystemLanguage.Japanese: {
                languageString = "ja";
                break;
            }
            case SystemLanguage.Korean: {
                languageString = "ko";
                break;
            }
            case SystemLanguage.Latvian: {
                languageString = "lv";
                break;
            }
            case SystemLanguage.Lithuanian: {
                languageString = "lt";
                break;
            }
            case SystemLanguage.Norwegian: {
                languageString = "no";
                break;
            }
            case SystemLanguage.Polish: {
                languageString = "pl";
                break;
            }
            // No regional split is made, so every Portuguese setting yields "pt".
            case SystemLanguage.Portuguese: {
                languageString = "pt";
                break;
            }
            case SystemLanguage.Romanian: {
                languageString = "ro";
                break;
            }
            case SystemLanguage.Russian: {
                languageString = "ru";
                break;
            }
            // "sh" is the older combined ISO 639 code for Serbo-Croatian, used because the enum
            // has a single member for it.
            case SystemLanguage.SerboCroatian: {
                languageString = "sh";
                break;
            }
            case SystemLanguage.Slovak: {
                languageString = "sk";
                break;
            }
            case SystemLanguage.Slovenian: {
                languageString = "sl";
                break;
            }
            case SystemLanguage.Spanish: {
                languageString = "es";
                break;
            }
            case SystemLanguage.Swedish: {
                languageString = "sv";
                break;
            }
            case SystemLanguage.Thai: {
                languageString = "th";
                break;
            }
            case SystemLanguage.Turkish: {
                languageString = "tr";
                break;
            }
            case SystemLanguage.Ukrainian: {
                languageString = "uk";
                break;
            }
            // Listed explicitly, but it gives the same result as the fallback.
            case SystemLanguage.Unknown: {
                languageString = "en";
                break;
            }
            case SystemLanguage.Vietnamese: {
                languageString = "vi";
                break;
            }

        }
        // Logs on every call, so calling this repeatedly repeats the log line.
        Debug.Log("Lang: " + languageString);
        return languageString;
    }
}
