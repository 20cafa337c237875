///GAMEDATAEDITOR TOOL AUTO GENERATED CODE
///Please do not edit manually to avoid loss of data.
using GameDataEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

namespace GameDataEditor
{
    public class GDESkillData : IGDEData
    {
        private static string durationKey = "duration";
        private float _duration;
        private static string cooltimeKey = "cooltime";
        private float _cooltime;
        private static string nameKey = "name";
        private string _name;
        private static string funcNameKey = "funcName";
        private string _funcName;
        private static string particleKey = "particle";
        private UnityEngine.GameObject _particle;
        private static string skillIconKey = "skillIcon";
        private UnityEngine.Texture2D _skillIcon;
        private static string soundKey = "sound";
        private UnityEngine.AudioClip _sound;
        private static string buttonIconKey = "buttonIcon";
        public List<UnityEngine.Texture2D> buttonIcon;
        private static string extraSoundKey = "extraSound";
        public List<UnityEngine.AudioClip> extraSound;

        public GDESkillData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public float duration
        {
            get { return _duration; }
            set 
            {
                if(_duration != value)
                {
                    _duration = value;
                    GDEDataManager.SetFloat(_key, durationKey, _duration);
                }   
            }
        }
        public float cooltime
        {
            get { return _cooltime; }
            set 
            {
                if(_cooltime != value)
                {
                    _cooltime = value;
                    GDEDataManager.SetFloat(_key, cooltimeKey, _cooltime);
                }   
            }
        }
        public string name
        {
            get { return _name; }
            set 
            {
                if(_name != value)
                {
                    _name = value;
                    GDEDataManager.SetString(_key, nameKey, _name);
                }   
            }
        }
        public string funcName
        {
            get { return _funcName; }
            set 
            {
                if(_funcName != value)
                {
                    _funcName = value;
                    GDEDataManager.SetString(_key, funcNameKey, _funcName);
                }   
            }
        }
        public UnityEngine.GameObject particle
        {
            get { return _particle; }
            set 
            {
                if(_particle != value)
                {
                    _particle = value;
                    GDEDataManager.SetUnityObject<UnityEngine.GameObject>(_key, particleKey, _particle);
                }
            }
        }
        public UnityEngine.Texture2D skillIcon
        {
            get { return _skillIcon; }
            set 
            {
                if(_skillIcon != value)
                {
                    _skillIcon = value;
                    GDEDataManager.SetUnityObject<UnityEngine.Texture2D>(_key, skillIconKey, _skillIcon);
                }
            }
        }
        public UnityEngine.AudioClip sound
        {
            get { return _sound; }
            set 
            {
                if(_sound != value)
                {
                    _sound = value;
                    GDEDataManager.SetUnityObject<UnityEngine.AudioClip>(_key, soundKey, _sound);
                }
            }
        }
        public void Set_buttonIcon()
        {
            GDEDataManager.SetUnityObjectList<UnityEngine.Texture2D>(_key, buttonIconKey, buttonIcon);
        }
        public void Set_extraSound()
        {
            GDEDataManager.SetUnityObjectList<UnityEngine.AudioClip>(_key, extraSoundKey, extraSound);
        }

        //Override
        public override Dictionary<string, object> SaveToDict()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("_gdeSchema", "Skill");
            dict.Merge(duration.ToGDEDict(durationKey));
            dict.Merge(cooltime.ToGDEDict(cooltimeKey));
            dict.Merge(name.ToGDEDict(nameKey));
            dict.Merge(funcName.ToGDEDict(funcNameKey));
            dict.Merge(particle.ToGDEDict(particleKey));
            dict.Merge(skillIcon.ToGDEDict(skillIconKey));
            dict.Merge(sound.ToGDEDict(soundKey));
            dict.Merge(buttonIcon.ToGDEDict(buttonIconKey));
            dict.Merge(extraSound.ToGDEDict(extraSoundKey));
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
            dict.TryGetFloat(durationKey, out _duration);
            dict.TryGetFloat(cooltimeKey, out _cooltime);
            dict.TryGetString(nameKey, out _name);
            dict.TryGetString(funcNameKey, out _funcName);
            dict.TryGetGameObject(particleKey, out _particle);
            dict.TryGetTexture2D(skillIconKey, out _skillIcon);
            dict.TryGetAudioClip(soundKey, out _sound);
            dict.TryGetTexture2DList(buttonIconKey, out buttonIcon);
            dict.TryGetAudioClipList(extraSoundKey, out extraSound);
            this.LoadFromSavedData(dataKey);
        }

        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _duration = GDEDataManager.GetFloat(_key, durationKey, _duration);
            _cooltime = GDEDataManager.GetFloat(_key, cooltimeKey, _cooltime);
            _name = GDEDataManager.GetString(_key, nameKey, _name);
            _funcName = GDEDataManager.GetString(_key, funcNameKey, _funcName);
            _particle = GDEDataManager.GetUnityObject<UnityEngine.GameObject>(_key, particleKey, _particle);
            _skillIcon = GDEDataManager.GetUnityObject<UnityEngine.Texture2D>(_key, skillIconKey, _skillIcon);
            _sound = GDEDataManager.GetUnityObject<UnityEngine.AudioClip>(_key, soundKey, _sound);
            buttonIcon = GDEDataManager.GetUnityObjectList<UnityEngine.Texture2D>(_key, buttonIconKey, buttonIcon);
            extraSound = GDEDataManager.GetUnityObjectList<UnityEngine.AudioClip>(_key, extraSoundKey, extraSound);
        }

        //This only clones the values,
        //actual values are shared with original.
        public GDESkillData ShallowClone()
        {
            GDESkillData shallowClone = new GDESkillData(Guid.NewGuid().ToString());
            shallowClone.duration = duration;
            shallowClone.cooltime = cooltime;
            shallowClone.name = name;
            shallowClone.funcName = funcName;
            
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            string tempString;

            dict.TryGetString(particleKey, out tempString);
            GDEDataManager.SetString(shallowClone.Key, particleKey, tempString);
            shallowClone.particle = particle;
            
            dict.TryGetString(skillIconKey, out tempString);
            GDEDataManager.SetString(shallowClone.Key, skillIconKey, tempString);
            shallowClone.skillIcon = skillIcon;
            
            dict.TryGetString(soundKey, out tempString);
            GDEDataManager.SetString(shallowClone.Key, soundKey, tempString);
            shallowClone.sound = sound;
            
            List<string> keyList;
            dict.TryGetStringList(buttonIconKey, out keyList);
            GDEDataManager.SetStringList(shallowClone.Key, buttonIconKey, keyList);
            shallowClone.buttonIcon = new List<UnityEngine.Texture2D>(buttonIcon);
            shallowClone.Set_buttonIcon();
            dict.TryGetStringList(extraSoundKey, out keyList);
            GDEDataManager.SetStringList(shallowClone.Key, extraSoundKey, keyList);
            shallowClone.extraSound = new List<UnityEngine.AudioClip>(extraSound);
            shallowClone.Set_extraSound();
            
            return shallowClone;
        }

        //This clones the values into a new class with new values.
        public GDESkillData DeepClone()
        {
            GDESkillData deepClone = ShallowClone();
            return deepClone;
        }

        public void Reset_duration()
        {
            GDEDataManager.ResetToDefault(_key, durationKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(durationKey, out _duration);
        }
        public void Reset_cooltime()
        {
            GDEDataManager.ResetToDefault(_key, cooltimeKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(cooltimeKey, out _cooltime);
        }
        public void Reset_name()
        {
            GDEDataManager.ResetToDefault(_key, nameKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetString(nameKey, out _name);
        }
        public void Reset_funcName()
        {
            GDEDataManager.ResetToDefault(_key, funcNameKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetString(funcNameKey, out _funcName);
        }
        public void Reset_particle()
        {
            GDEDataManager.ResetToDefault(_key, particleKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetGameObject(particleKey, out _particle);
        }
        public void Reset_skillIcon()
        {
            GDEDataManager.ResetToDefault(_key, skillIconKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetTexture2D(skillIconKey, out _skillIcon);
        }
        public void Reset_sound()
        {
            GDEDataManager.ResetToDefault(_key, soundKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetAudioClip(soundKey, out _sound);
        }
        public void Reset_buttonIcon()
        {
            GDEDataManager.ResetToDefault(_key, buttonIconKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetTexture2DList(buttonIconKey, out buttonIcon);
        }
        public void Reset_extraSound()
        {
            GDEDataManager.ResetToDefault(_key, extraSoundKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetAudioClipList(extraSoundKey, out extraSound);
        }
        public void ResetAll()
        {
            GDEDataManager.ResetToDefault(_key, buttonIconKey);
            GDEDataManager.ResetToDefault(_key, skillIconKey);
            GDEDataManager.ResetToDefault(_key, extraSoundKey);
            GDEDataManager.ResetToDefault(_key, durationKey);
            GDEDataManager.ResetToDefault(_key, nameKey);
            GDEDataManager.ResetToDefault(_key, cooltimeKey);
            GDEDataManager.ResetToDefault(_key, soundKey);
            GDEDataManager.ResetToDefault(_key, funcNameKey);
            GDEDataManager.ResetToDefault(_key, particleKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            this.LoadFromDict(_key, dict);
        }
    }
}
