/*
 * Carries the newly selected LanguagesType value when the selected language changes.
 */
using static Server.GlobalVariables;

namespace Server.Events
{
    public class SelectedLanguageChangedEvent : BaseEventArgs
    {
        public LanguagesType Language;

        public SelectedLanguageChangedEvent(LanguagesType language)
        {
            Language = language;
        }
    }
}
