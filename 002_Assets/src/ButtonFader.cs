/*
 * Sets a button's interactability from Active and shows or hides its label by setting the text
 * alpha to 1 or 0. The change happens at once, with no fade over time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFader : MonoBehaviour
{
    public Button TargetButton;
    public Text TargetText;

    private bool isActive = true;

    public bool Active
    {
        get { return isActive; }
        set
        {
            isActive = value;
            if (isActive) StartFadeIn();
            else StartFadeOut();
        }
    }

    public void StartFadeIn()
    {
        TargetButton.interactable = isActive;
        TargetText.color = new Color(TargetText.color.r, TargetText.color.g, TargetText.color.b, 1f);
    }

    public void StartFadeOut()
    {
        TargetButton.interactable = isActive;
        TargetText.color = new Color(TargetText.color.r, TargetText.color.g, TargetText.color.b, 0f);
    }
}
