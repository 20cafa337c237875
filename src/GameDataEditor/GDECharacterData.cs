///GAMEDATAEDITOR TOOL AUTO GENERATED CODE
///Please do not edit manually to avoid loss of data.
using GameDataEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

namespace GameDataEditor
{
    public class GDECharacterData : IGDEData
    {
        private static string weaponTypeKey = "weaponType";
        private int _weaponType;
        private static string firerateKey = "firerate";
        private float _firerate;
        private static string damageKey = "damage";
        private int _damage;
        private static string maxHealthKey = "maxHealth";
        private int _maxHealth;
        private static string moveSpeedKey = "moveSpeed";
        private float _moveSpeed;
        private static string attackRangeKey = "attackRange";
        private float _attackRange;
        private static string visionRangeKey = "visionRange";
        private float _visionRange;
        private static string shotPosKey = "shotPos";
        private Vector3 _shotPos;
        private static string skillKey = "skill";
        public List<GDESkillData> skill;

        public GDECharacterData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int weaponType
        {
            get { return _weaponType; }
            set 
            {
                if(_weaponType != value)
                {
                    _weaponType = value;
                    GDEDataManager.SetInt(_key, weaponTypeKey, _weaponType);
                }   
            }
        }
        public float firerate
        {
            get { return _firerate; }
            set 
            {
                if(_firerate != value)
                {
                    _firerate = value;
                    GDEDataManager.SetFloat(_key, firerateKey, _firerate);
                }   
            }
        }
        public int damage
        {
            get { return _damage; }
            set 
            {
                if(_damage != value)
                {
                    _damage = value;
                    GDEDataManager.SetInt(_key, damageKey, _damage);
                }   
            }
        }
        public int maxHealth
        {
            get { return _maxHealth; }
            set 
            {
                if(_maxHealth != value)
                {
                    _maxHealth = value;
                    GDEDataManager.SetInt(_key, maxHealthKey, _maxHealth);
                }   
            }
        }
        public float moveSpeed
        {
            get { return _moveSpeed; }
            set 
            {
                if(_moveSpeed != value)
                {
                    _moveSpeed = value;
                    GDEDataManager.SetFloat(_key, moveSpeedKey, _moveSpeed);
                }   
            }
        }
        public float attackRange
        {
            get { return _attackRange; }
            set 
            {
                if(_attackRange != value)
                {
                    _attackRange = value;
                    GDEDataManager.SetFloat(_key, attackRangeKey, _attackRange);
                }   
            }
        }
        public float visionRange
        {
            get { return _visionRange; }
            set 
            {
                if(_visionRange != value)
                {
                    _visionRange = value;
                    GDEDataManager.SetFloat(_key, visionRangeKey, _visionRange);
                }   
            }
        }
        public Vector3 shotPos
        {
            get { return _shotPos; }
            set 
            {
                if(_shotPos != value)
                {
                    _shotPos = value;
                    GDEDataManager.SetVector3(_key, shotPosKey, _shotPos);
                }   
            }
        }
        public void Set_skill()
        {
            GDEDataManager.SetCustomList<GDESkillData>(_key, skillKey, skill);
        }

        //Override
        public override Dictionary<string, object> SaveToDict()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("_gdeSchema", "Character");
            dict.Merge(weaponType.ToGDEDict(weaponTypeKey));
            dict.Merge(firerate.ToGDEDict(firerateKey));
            dict.Merge(damage.ToGDEDict(damageKey));
            dict.Merge(maxHealth.ToGDEDict(maxHealthKey));
            dict.Merge(moveSpeed.ToGDEDict(moveSpeedKey));
            dict.Merge(attackRange.ToGDEDict(attackRangeKey));
            dict.Merge(visionRange.ToGDEDict(visionRangeKey));
            dict.Merge(shotPos.ToGDEDict(shotPosKey));
            dict.Merge(skill.ToGDEDict(skillKey));
            return dict;
        }

        public override void UpdateCustomItems(bool rebuildKeyList)
        {
            if(skill != null)
            {
                for (int i = 0; i < skill.Count; i++)
                {
                    GDEDataManager.UpdateItem(skill[i], rebuildKeyList);
                    skill[i].UpdateCustomItems(rebuildKeyList);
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
            dict.TryGetInt(weaponTypeKey, out _weaponType);
            dict.TryGetFloat(firerateKey, out _firerate);
            dict.TryGetInt(damageKey, out _damage);
            dict.TryGetInt(maxHealthKey, out _maxHealth);
            dict.TryGetFloat(moveSpeedKey, out _moveSpeed);
            dict.TryGetFloat(attackRangeKey, out _attackRange);
            dict.TryGetFloat(visionRangeKey, out _visionRange);
            dict.TryGetVector3(shotPosKey, out _shotPos);
            dict.TryGetCustomList<GDESkillData>(skillKey, out skill);
            this.LoadFromSavedData(dataKey);
        }

        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _weaponType = GDEDataManager.GetInt(_key, weaponTypeKey, _weaponType);
            _firerate = GDEDataManager.GetFloat(_key, firerateKey, _firerate);
            _damage = GDEDataManager.GetInt(_key, damageKey, _damage);
            _maxHealth = GDEDataManager.GetInt(_key, maxHealthKey, _maxHealth);
            _moveSpeed = GDEDataManager.GetFloat(_key, moveSpeedKey, _moveSpeed);
            _attackRange = GDEDataManager.GetFloat(_key, attackRangeKey, _attackRange);
            _visionRange = GDEDataManager.GetFloat(_key, visionRangeKey, _visionRange);
            _shotPos = GDEDataManager.GetVector3(_key, shotPosKey, _shotPos);
            skill = GDEDataManager.GetCustomList<GDESkillData>(_key, skillKey, skill);
        }

        //This only clones the values,
        //actual values are shared with original.
        public GDECharacterData ShallowClone()
        {
            GDECharacterData shallowClone = new GDECharacterData(Guid.NewGuid().ToString());
            shallowClone.weaponType = weaponType;
            shallowClone.firerate = firerate;
            shallowClone.damage = damage;
            shallowClone.maxHealth = maxHealth;
            shallowClone.moveSpeed = moveSpeed;
            shallowClone.attackRange = attackRange;
            shallowClone.visionRange = visionRange;
            shallowClone.shotPos = shotPos;
            shallowClone.skill = new List<GDESkillData>(skill);
            shallowClone.Set_skill();
            
            return shallowClone;
        }

        //This clones the values into a new class with new values.
        public GDECharacterData DeepClone()
        {
            GDECharacterData deepClone = ShallowClone();
            deepClone.skill = new List<GDESkillData>();
            
            if(skill != null)
            {
                foreach (GDESkillData custom_instance in skill)
                {
                    deepClone.skill.Add(custom_instance.DeepClone());
                }
            }

            deepClone.Set_skill();

            return deepClone;
        }

        public void Reset_skill()
        {
            GDEDataManager.ResetToDefault(_key, skillKey);
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetCustomList<GDESkillData>(skillKey, out skill);
            skill = GDEDataManager.GetCustomList<GDESkillData>(_key, skillKey, skill);
            skill.ForEach(x =>
            {
                x.ResetAll();
            });
        }
        public void ResetAll()
        {
            GDEDataManager.ResetToDefault(_key, weaponTypeKey);
            GDEDataManager.ResetToDefault(_key, firerateKey);
            GDEDataManager.ResetToDefault(_key, damageKey);
            GDEDataManager.ResetToDefault(_key, maxHealthKey);
            GDEDataManager.ResetToDefault(_key, moveSpeedKey);
            GDEDataManager.ResetToDefault(_key, attackRangeKey);
            GDEDataManager.ResetToDefault(_key, visionRangeKey);
            GDEDataManager.ResetToDefault(_key, shotPosKey);
            GDEDataManager.ResetToDefault(_key, skillKey);
            this.Reset_skill();
            Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            this.LoadFromDict(_key, dict);
        }
    }
}
