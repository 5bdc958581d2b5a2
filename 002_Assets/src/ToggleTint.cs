/*
 * Tints a Toggle's normal and highlighted colors with ToggledColor while it is on, and restores
 * the colors read at Start when it is off.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleTint : MonoBehaviour
{
    public Color ToggledColor;
    private Color m_originalColor;
    private Color m_originalHighlight;
    
    private Toggle m_toggle;

    private void Start()
    {
        m_toggle = GetComponent<Toggle>();

        m_originalColor = m_toggle.colors.normalColor;
        m_originalHighlight = m_toggle.colors.highlightedColor;

        m_toggle.onValueChanged.AddListener(ToggleHandler);
        
        // This call runs once at Start so the tint matches a toggle that starts on, since the
        // listener only responds to later changes.
        ToggleHandler(m_toggle.isOn);
    }

    private void ToggleHandler(bool isToggled)
    {
        var colors = m_toggle.colors;
        
        colors.normalColor = isToggled ? ToggledColor : m_originalColor;
        colors.highlightedColor = isToggled ? ToggledColor : m_originalHighlight;

        m_toggle.colors = colors;
    }
}
