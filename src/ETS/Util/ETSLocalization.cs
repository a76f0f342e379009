/*
 * Adapts the bridge ILocalization to ClrLib's wrapper interface by forwarding each string id
 * together with the fixed "ETS" argument.
 */
using weldavik.bridge;

namespace ETS.Util
{
    public class ETSLocalization : ClrLib.Localization.ILocalizationWrapper
    {
        private readonly ILocalization m_localization;

        public ETSLocalization(ILocalization localization)
        {
            this.m_localization = localization;
        }

        public string Localize(string stringId)
        {
            return m_localization.localize("ETS", stringId);
        }
    }
}
