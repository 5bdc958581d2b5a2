/*
 * Holds an on/off flag setting that calls OnChanged only when the assigned value differs.
 */
namespace NortaTec.Adventures.Settings
{
	public class EditorSetting : Setting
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
