/*
 * Extension helpers that look up UI strings, switch the active locale by index, and write a
 * localized string into a TextMeshPro text, optionally inside a template.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace Scripts.Utils
{
    public static class UnityLocalizationExtension
    {
        public static string GetStringForUI(this string localeKey)
        {
            // Every key is looked up in the single table "AlvimexLocalizationTable".
            return LocalizationSettings.StringDatabase.GetLocalizedString("AlvimexLocalizationTable", localeKey);
        }

        public static void SetLocale(this int localeId)
        {
            // localeId is an index into the available locales list, so it must lie within that
            // list's range.
            LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[localeId];
        }

        public static void SetLocalizedText(this TMP_Text UITextElement, string localeKey, string completeText = "{localeKey}")
        {
            string finalText = "";

            string text = GetStringForUI(localeKey);
            // Every {localeKey} marker is replaced with the translation, so "Round {localeKey}"
            // becomes "Round " followed by the translation; without a marker, completeText is
            // ignored.
            if (completeText.IndexOf("{localeKey}") > -1)
            {
                finalText = completeText.Replace("{localeKey}", text);
            }
            else
            {
                finalText = text;
            }

            UITextElement.text = finalText;
        }
    }
}
