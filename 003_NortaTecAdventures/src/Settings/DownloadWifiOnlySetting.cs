/*
 * Holds a single on/off flag setting; assigning a different value raises OnChanged, and assigning
 * the same value does nothing.
 */
namespace NortaTec.Adventures.Settings
{
    public class DownloadWifiOnlySetting : Setting
    {
        private bool m_isOn;
        public bool IsOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn != value)
                {
                    m_isOn = value;
                    OnChanged();
                }
            }
        }
    }
}
