/*
 * Chooses the Localization language from the device's system language when constructed. Russian,
 * Belarusian and Ukrainian select Russian, and every other language, including unknown ones,
 * selects English.
 */
using UnityEngine;

namespace MiroLor.Blitz
{
    public class ServiceLocalization_Local : IServiceLocalization
    {
        public ServiceLocalization_Local()
        {
            string systemLanguage = Application.systemLanguage.ToString();

            if ("Russian" == systemLanguage || "Belarusian" == systemLanguage || "Ukrainian" == systemLanguage)
            {
                Localization.language = "Russian";
            }
            else
            {
                Localization.language = "English";
            }
        }
    }
}
