/*
 * Character selection panel: on enable it highlights the selected character. It makes each
 * character button interactable only when the account's characterLockState entry at the same index
 * is false.
 */
using UnityEngine;
using UnityEngine.UI;
using TanksMP;

public class RespawnScript : MonoBehaviour {
	public Transform buttonContainer;
	public Button[] CharacterButtons;
	// Use this for initialization
	void OnEnable () {
		SetButtonColor ();
		UnlockCharacterWithAccountData ();
	}
	public void UnlockCharacterWithAccountData(){
		for (int i = 0; i < CharacterButtons.Length; i++) {
			// Index i is read from both CharacterButtons and characterLockState, so the lock array
			// must be at least as long as the button array.
			if (dmAccountDataManager.instance.characterLockState [i]) {
				CharacterButtons [i].interactable = false;
			} else {
				CharacterButtons [i].interactable = true;
			}
		}
	}
	public void CharacterSelectButtonPressed(int i){
		// Slot 0 of currentSelected holds the character; SetButtonColor reads it back to move the
		// highlight.
		dmAccountDataManager.instance.currentSelected [0] = i;
		GameManager.GetInstance().localPlayer.GetView().SetCurrentCharacter(i);
		AudioManager.GetInstance().PlaySoundEffect (SoundEffect.buttonSound1);
		SetButtonColor ();

	}
	public void SetButtonColor(){
		int currSel = dmAccountDataManager.instance.currentSelected [0];
		for (int i = 0; i < buttonContainer.childCount; i++) {
			Color color;
			if (i == currSel) {
				ColorUtility.TryParseHtmlString ("#CAC6F8FF", out color);
			} else {
				color = Color.white;
			}
			buttonContainer.GetChild (i).GetComponent<Image> ().color = color;
		}
	}
}
