/*
 * Loads the GDE game data once at Start and keeps three entries from it (the character list, the
 * zombie list and the weapon root) in public fields. It then publishes itself as the static
 * instance so other code reads them through GameDataManager.instance.
 */
using UnityEngine;
using GameDataEditor;
using CodeStage.AntiCheat.ObscuredTypes;
public class GameDataManager : MonoBehaviour {
	public static GameDataManager instance;
	public GDECharacterListSchemaData cData;
	public GDECharacterListSchemaData zData;
	public GDEWeaponRootData wData;
	// Use this for initialization
	void Start () {
		initGDE ();
		instance = this;
	}
	void initGDE()
	{

		// A failed Init is only logged, and the three entries below are still built.
		if (!GameDataEditor.GDEDataManager.Init ("gde_data_enc", true)) {
			Debug.Log ("Status: Something went wrong. GDEDataManager was not initialized!");
		}
		cData = new GDECharacterListSchemaData (GDEItemKeys.CharacterListSchema_characterList);
		wData = new GDEWeaponRootData (GDEItemKeys.WeaponRoot_WeaponRoot);
		zData = new GDECharacterListSchemaData (GDEItemKeys.CharacterListSchema_zombieList);
		if (cData.characterList != null)
			Debug.Log ("Status: game data loaded: " + cData.characterList.Count + " characters, " + zData.characterList.Count + " zombies, " + wData.rifle.Count + " rifles, " + wData.pistol.Count + " pistols, " + wData.sniper.Count + " snipers");
	}
}
