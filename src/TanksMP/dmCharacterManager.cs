using UnityEngine;

namespace TanksMP
{
    //캐릭터 미리보기 (메뉴) / 탱크의 캐릭터 모습 (게임). 선택된 캐릭터와 무기만 켠다.
    public class dmCharacterManager : MonoBehaviour
    {
        public CharacterPreview[] characters;
        public GameObject[] zombies = new GameObject[0];

        //charIndex, weaponIndex 가 -1 이면 계정의 현재 선택. weaponIndex 는 캐릭터 무기 종류 안의 번호.
        public void UpdateCharacter(int charIndex, int weaponIndex, bool isZombie)
        {
            int[] selected = dmAccountDataManager.instance.currentSelected;
            if (charIndex == -1)
                charIndex = selected[0];
            if (weaponIndex == -1 && !isZombie)
                weaponIndex = selected[characters[charIndex].kindOfWeapon];

            for (int i = 0; i < zombies.Length; i++)
            {
                zombies[i].SetActive(isZombie && i == charIndex);
            }
            for (int i = 0; i < characters.Length; i++)
            {
                bool shown = !isZombie && i == charIndex;
                characters[i].body.SetActive(shown);
                for (int w = 0; w < characters[i].weapons.Length; w++)
                {
                    characters[i].weapons[w].SetActive(shown && w == weaponIndex);
                }
            }
        }

        //상점 탭에 딸린 캐릭터 (-1 이면 선택된 캐릭터) 를 보여주고 능력치 창을 채운다.
        public void UpdateCharacterFromMenu(int relatedChar)
        {
            int charIndex = relatedChar == -1 ? dmAccountDataManager.instance.currentSelected[0] : relatedChar;
            UpdateCharacter(charIndex, -1, false);
            UIMain.GetInstance().UpdateStatAndSkillBonus(charIndex);
        }
    }

    [System.Serializable]
    public class CharacterPreview
    {
        //1 : rifle, 2 : pistol, 3 : sniper (GDECharacterData.weaponType 과 같다)
        public int kindOfWeapon;
        public GameObject body;
        public GameObject[] weapons;
    }
}
