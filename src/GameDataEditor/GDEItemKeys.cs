///GAMEDATAEDITOR TOOL AUTO GENERATED CODE
///Please do not edit manually to avoid loss of data.
using GameDataEditor;
using UnityEngine;
using Extensions;

namespace GameDataEditor
{
    public class GDEItemKeys
    {
        public GDEItemKeys()
        {

        }

        public static string Character_Rifle = "Rifle";
        public static string Character_Pistol = "Pistol";
        public static string Character_Sniper = "Sniper";
        public static string Character_NormalZombie = "NormalZombie";
        public static string Skill_Run = "Run";
        public static string Skill_Shield = "Shield";
        public static string Skill_DoubleShot = "DoubleShot";
        public static string Skill_PowerShot = "PowerShot";
        public static string Skill_Mine = "Mine";
        public static string Skill_Reload = "Reload";
        public static string Skill_RifleAttack = "RifleAttack";
        public static string Skill_SniperAttack = "SniperAttack";
        public static string Skill_PistolAttack = "PistolAttack";
        public static string Skill_IronCannon = "IronCannon";
        public static string Skill_EnergyBall = "EnergyBall";
        public static string Skill_Laser = "Laser";
        public static string Skill_NormalZombieAttack = "NormalZombieAttack";
        public static string CharacterListSchema_characterList = "characterList";
        public static string CharacterListSchema_zombieList = "zombieList";
		public static string WeaponRoot_WeaponRoot = "WeaponRoot";
        public static string Weapon_Rifle00 = "Rifle00";
        public static string Weapon_Rifle01 = "Rifle01";
        public static string Weapon_Rifle02 = "Rifle02";
        public static string Weapon_Pistol00 = "Pistol00";
        public static string Weapon_Pistol01 = "Pistol01";
        public static string Weapon_Pistol02 = "Pistol02";
        public static string Weapon_Sniper00 = "Sniper00";
        public static string Weapon_Sniper01 = "Sniper01";
        public static string Weapon_Sniper02 = "Sniper02";
    }
}
