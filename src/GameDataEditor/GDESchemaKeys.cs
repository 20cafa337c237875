///GAMEDATAEDITOR TOOL AUTO GENERATED CODE
///Please do not edit manually to avoid loss of data.
using GameDataEditor;
using UnityEngine;
using Extensions;

namespace GameDataEditor
{
    public class GDESchemaKeys
    {
        public GDESchemaKeys()
        {

        }

        public static string Character = "Character";
        public static string Skill = "Skill";
        public static string CharacterListSchema = "CharacterListSchema";
		public static string WeaponRoot = "WeaponRoot";
        public static string Weapon = "Weapon";
    }
}
