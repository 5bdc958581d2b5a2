/*
 * On any primary click or tap, hides its own object and clears the clue path and image.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideAndResetImageOnTap : MonoBehaviour {

	public AchievementUnlocked achievementController;
	public RawImage clueImage;

	void Update(){
		if(Input.GetMouseButtonDown(0)){
            gameObject.SetActive(false);
			achievementController.ClueImagePath = string.Empty;
			clueImage.texture = null;
		}
	}

}
