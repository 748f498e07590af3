/*
 * Looks up localized text for the current language in Framework.Data.DataTable and switches that
 * language, either announcing the switch through an event or saving it to PlayerPrefs.
 */
using System;
using Framework.Data;
using Framework.Event;
using UnityEngine;

namespace Framework.Globalization
{
    public sealed class GlobalizationManager
    {
        private LanguageType currentLanguageType;
        public LanguageType CurrentLanguageType { get { return currentLanguageType; } }

        /// <summary>
        /// Returns an empty string when the id has no row, and also for any language other than
        /// English or Chinese; found text has each literal backslash-n pair turned into a real
        /// newline.
        /// </summary>
        public string GetWord(int id)
        {
            string result = string.Empty;

            if (Framework.Data.DataTable.GetLanguageByID(id) == null)
            {
                return result;
            }

            LanguageType t = currentLanguageType;
            if (t == LanguageType.English)
            {
                result = Framework.Data.DataTable.GetLanguageByID(id).Value_en;
            }
            else if (t == LanguageType.Chinese)
            {
                result = Framework.Data.DataTable.GetLanguageByID(id).Value_zh_cn;
            }

            result = result.Replace("\\n", "\n");

            return result;
        }

        public string GetWord(LanguageIDDefine id)
        {
            return this.GetWord((int)id);
        }
        /// <summary>
        /// Queues a Global_ChangeLanguage event but does not save the choice, while
        /// SetDefaultLanguage saves it under the Language key and fires no event.
        /// </summary>
        public void ChangeLanguage(LanguageType type)
        {
            currentLanguageType = type;
            Localization.language = type.ToString();
            Game.EventMgr.Fire(EventDefine.Global_ChangeLanguage);
        }

        public void SetDefaultLanguage(LanguageType type)
        {
            currentLanguageType = type;
            Localization.language = type.ToString();
            UnityEngine.PlayerPrefs.SetString("Language", type.ToString());
        }
    }
}
