///GAMEDATAEDITOR TOOL AUTO GENERATED CODE
///Please do not edit manually to avoid loss of data.
using GameDataEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

namespace GameDataEditor
{
    public class GDECharacterListSchemaData : IGDEData
    {
        private static string characterListKey = "characterList";
        public List<GDECharacterData> characterList;

        public GDECharacterListSchemaData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public void Set_characterList()
        {
            GDEDataManager.SetCustomList<GDECharacterData>(_key, characterListKey, characterList);
        }

        //Override
        public override Dictionary<string, object> SaveToDict()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("_gdeSchema", "CharacterListSchema");
            dict.Merge(characterList.ToGDEDict(characterListKey));
            return dict;
        }

        public override void UpdateCustomItems(bool rebuildKeyList)
        {
            if(characterList != null)
            {
                for (int i = 0; i < characterList.Count; i++)
                {
                    GDEDataManager.UpdateItem(characterList[i], rebuildKeyList);
                    characterList[i].UpdateCustomItems(rebuildKeyList);
                }
            }
        }

        public override void LoadFromDict(string dataKey, Dictionary<string, object> dict)
        {
            _key = dataKey;
            if(dict == null)
            {
                this.LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetCustomList<GDECharacterData>(characterListKey, out characterList);
            this.LoadFromSavedData(dataKey);
        }

        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            characterList = GDEDataManager.GetCustomList<GDECharacterData>(_key, characterListKey, characterList);
        }

        //This only clones the values,
        //actual values are shared with original.
        public GDECharacterListSchemaData ShallowClone()
        {
            GDECharacterListSchemaData shallowClone = new GDECharacterListSchemaData(Guid.NewGuid().ToString());
            shallowClone.characterList = characterList == null ? null : new List<GDECharacterData>(characterList);
            shallowClone.Set_characterList();
            
            return shallowClone;
        }

        //This clones the values into a new class with new values.
        public GDECharacterListSchemaData DeepClone()
        {
            GDECharacterListSchemaData deepClone = ShallowClone();
            deepClone.characterList = new List<GDECharacterData>();
            
            if(characterList != null)
            {
                foreach (GDECharacterData custom_instance in characterList)
                {
                    deepClone.characterList.Add(custom_instance.DeepClone());
                }
            }

            deepClone.Set_characterList();

            return deepClone;
        }

        public void Reset_characterList()
        {
            GDEDataManager.ResetToDefault(_key, characterListKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetCustomList<GDECharacterData>(characterListKey, out characterList);
            characterList = GDEDataManager.GetCustomList<GDECharacterData>(_key, characterListKey, characterList);
            characterList.ForEach(x =>
            {
                x.ResetAll();
            });
        }
        public void ResetAll()
        {
            GDEDataManager.ResetToDefault(_key, characterListKey);
            this.Reset_characterList();
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            this.LoadFromDict(_key, dict);
        }
    }
}
