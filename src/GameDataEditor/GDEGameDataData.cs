///GAMEDATAEDITOR TOOL AUTO GENERATED CODE
///Please do not edit manually to avoid loss of data.
using GameDataEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

namespace GameDataEditor
{
    public class GDEGameDataData : IGDEData
    {
        private static string ButtonSoundsKey = "ButtonSounds";
        public List<UnityEngine.AudioClip> ButtonSounds;

        public GDEGameDataData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public void Set_ButtonSounds()
        {
            GDEDataManager.SetUnityObjectList<UnityEngine.AudioClip>(_key, ButtonSoundsKey, ButtonSounds);
        }

        //Override
        public override Dictionary<string, object> SaveToDict()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("_gdeSchema", "GameData");
            dict.Merge(ButtonSounds.ToGDEDict(ButtonSoundsKey));
            return dict;
        }

        public override void UpdateCustomItems(bool rebuildKeyList)
        {
            
        }

        public override void LoadFromDict(string dataKey, Dictionary<string, object> dict)
        {
            _key = dataKey;
            if(dict == null)
            {
                this.LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetAudioClipList(ButtonSoundsKey, out ButtonSounds);
            this.LoadFromSavedData(dataKey);
        }

        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            ButtonSounds = GDEDataManager.GetUnityObjectList<UnityEngine.AudioClip>(_key, ButtonSoundsKey, ButtonSounds);
        }

        //This only clones the values,
        //actual values are shared with original.
        public GDEGameDataData ShallowClone()
        {
            GDEGameDataData shallowClone = new GDEGameDataData(Guid.NewGuid().ToString());
            
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            List<string> keyList;

            dict.TryGetStringList(ButtonSoundsKey, out keyList);
            GDEDataManager.SetStringList(shallowClone.Key, ButtonSoundsKey, keyList);
            shallowClone.ButtonSounds = new List<UnityEngine.AudioClip>(ButtonSounds);
            shallowClone.Set_ButtonSounds();
            
            return shallowClone;
        }

        //This clones the values into a new class with new values.
        public GDEGameDataData DeepClone()
        {
            GDEGameDataData deepClone = ShallowClone();
            return deepClone;
        }

        public void Reset_ButtonSounds()
        {
            GDEDataManager.ResetToDefault(_key, ButtonSoundsKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetAudioClipList(ButtonSoundsKey, out ButtonSounds);
        }
        public void ResetAll()
        {
            GDEDataManager.ResetToDefault(_key, ButtonSoundsKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            this.LoadFromDict(_key, dict);
        }
    }
}
