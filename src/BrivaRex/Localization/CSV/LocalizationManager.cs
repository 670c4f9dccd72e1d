/*
 * Loads the localization CSV for the device language plus an English table behind it, then serves
 * texts, fonts and sprites by id. Lookups try the device language, then English, then the caller's
 * default. If the resource is missing or parsing throws, isReady stays false and every getter
 * returns its default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivaRex.Localization.CSV
{
    public class LocalizationManager
    {
        LocalizationData localizationData = null;
        LocalizationData defLocalizationData = null;

        bool isReady = false;

        public LocalizationManager()
        {
            try
            {
                var csv = PluginManager.Instance.Resources.Localization;
                if(csv == null)
                {
                    return;
                }

                LoadData(csv);

                isReady = true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public E Get<E>(string id, E defValue, string column)
            where E : class
        {
            if (!isReady)
                return defValue;

            object val;
            Dictionary<string, object> arr;
            // A stored value whose type is not E casts to null and falls through to the next
            // source.
            if (localizationData.data.TryGetValue(column, out arr) && arr.TryGetValue(id, out val))
            {
                var v = val as E;
                if (v != null)
                    return v;
            }

            if (defLocalizationData.data.TryGetValue(column, out arr) && arr.TryGetValue(id, out val))
            {
                var v = val as E;
                if (v != null)
                    return v;
            }

            return defValue;
        }

        public string GetText(string id, string defValue)
        {
            return Get(id, defValue, "Text");
        }

        public Font GetFont(string id, Font defValue)
        {
            return Get(id, defValue, "Font");
        }

        public Sprite GetSprite(string id, Sprite defValue)
        {
            return Get(id, defValue, "Sprite");
        }

        void LoadData(TextAsset csv)
        {
            // The enum name, such as English or French, is matched against the header row
            // case-insensitively.
            var lang = Application.systemLanguage.ToString();

            // CRLF and LF files both split into rows with no \r left on the last cell.
            var srcData = csv.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            localizationData = new LocalizationData(srcData, lang);

            //now load def (en) localization for missing keys
            if (lang == "English")
            {
                // Sharing the instance avoids parsing the same language twice, so an English miss
                // goes straight to defValue.
                defLocalizationData = localizationData;
                return;
            }

            defLocalizationData = new LocalizationData(srcData, "English");
        }
    }
}
