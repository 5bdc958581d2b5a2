/*
 * Holds background music on/off and volume; each setter raises OnChanged only when the new value
 * differs from the stored one.
 */
namespace NortaTec.Adventures.Settings
{
	public class BackgroundMusicSetting : Setting
	{
		private bool m_isOn;
		private float m_volume;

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

		public float Volume
		{
			get { return m_volume; }
			set
			{
				if (m_volume != value)
				{
					m_volume = value;
					OnChanged();
				}
			}
		}
	}
}
