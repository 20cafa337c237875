/*
 * Holds one weapon item's bonus stats and skill lists, and keeps them in step with GDEDataManager
 * under the item's key _key. The int properties write through to the manager as soon as their
 * value changes, while the list fields are written only when the matching Set_ method is called.
 * LoadFromDict fills the fields from a dictionary and then lets LoadFromSavedData replace them
 * with what the manager returns. The Reset methods restore manager defaults and read them back.
 * Nested GDESkillData items are updated, cloned and reset through their own methods.
 */
namespace GameDataEditor
{
	using System.Collections.Generic;
	using System;
	
	public class GDEWeaponData
		: IGDEData
	{
		#region Key
		private static string plusAttackRangeKey = "plusAttackRange";
		private static string plusMovingSpeedKey = "plusMovingSpeed";
		private static string plusHealthKey = "plusHealth";
		private static string plusDamageKey = "plusDamage";
		private static string plusFirerateKey = "plusFirerate";
		private static string plusSkillCooltimesKey = "plusSkillCooltimes";
		private static string plusSkillDurationsKey = "plusSkillDurations";
		private static string plusSkillsKey = "plusSkills";
		#endregion // Key
	
		#region Variables
		int _plusAttackRange;
		/// <summary>
		/// The setter stores the value and writes it to GDEDataManager only when it changes, so
		/// assigning the current value causes no write; the other int properties follow the same
		/// pattern.
		/// </summary>
		public int plusAttackRange
		{
			get
			{
				return _plusAttackRange;
			}
			set
			{
				if (_plusAttackRange != value)
				{
					_plusAttackRange = value;
					GDEDataManager.SetInt( _key, plusAttackRangeKey, _plusAttackRange );
				}
			}
		}
		int _plusMovingSpeed;
		public int plusMovingSpeed
		{
			get
			{
				return _plusMovingSpeed;
			}
			set
			{
				if (_plusMovingSpeed != value)
				{
					_plusMovingSpeed = value;
					GDEDataManager.SetInt( _key, plusMovingSpeedKey, _plusMovingSpeed );
				}
			}
		}
		int _plusHealth;
		public int plusHealth
		{
			get
			{
				return _plusHealth;
			}
			set
			{
				if (_plusHealth != value)
				{
					_plusHealth = value;
					GDEDataManager.SetInt( _key, plusHealthKey, _plusHealth );
				}
			}
		}
		int _plusDamage;
		public int plusDamage
		{
			get
			{
				return _plusDamage;
			}
			set
			{
				if (_plusDamage != value)
				{
					_plusDamage = value;
					GDEDataManager.SetInt( _key, plusDamageKey, _plusDamage );
				}
			}
		}
		int _plusFirerate;
		public int plusFirerate
		{
			get
			{
				return _plusFirerate;
			}
			set
			{
				if (_plusFirerate != value)
				{
					_plusFirerate = value;
					GDEDataManager.SetInt( _key, plusFirerateKey, _plusFirerate );
				}
			}
		}
		/// <summary>
		/// Changing the items in this list does not reach GDEDataManager by itself; call
		/// Set_plusSkillCooltimes afterwards, as ShallowClone does, and the same holds for the
		/// other two lists.
		/// </summary>
		public List<int> plusSkillCooltimes;
		public void Set_plusSkillCooltimes()
		{
			GDEDataManager.SetIntList( _key, plusSkillCooltimesKey, plusSkillCooltimes );
		}
		public List<int> plusSkillDurations;
		public void Set_plusSkillDurations()
		{
			GDEDataManager.SetIntList( _key, plusSkillDurationsKey, plusSkillDurations );
		}
		public List<GDESkillData> plusSkills;
		public void Set_plusSkills()
		{
			GDEDataManager.SetCustomList( _key, plusSkillsKey, plusSkills );
		}

		#endregion //Variables
	
		#region Constructor
		public GDEWeaponData( string key )
			: base(key)
		{
			// This line should only run upon initial creation of this class,
			// to register with the DataManager.
			// (note: the class itself might not be properly populated immediately after this call)
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}
		#endregion // Constructor

		#region SaveLoad
		public override Dictionary<string, object> SaveToDict() 
		{
			// The first entry tags the dictionary with the schema name; each field then merges in
			// the entries that ToGDEDict produces under its own key.
			var dict = new Dictionary<string,object>() { {"_gdeSchema", "Weapon"} };
			dict.Merge( true, plusAttackRange.ToGDEDict(plusAttackRangeKey) );
			dict.Merge( true, plusMovingSpeed.ToGDEDict(plusMovingSpeedKey) );
			dict.Merge( true, plusHealth.ToGDEDict(plusHealthKey) );
			dict.Merge( true, plusDamage.ToGDEDict(plusDamageKey) );
			dict.Merge( true, plusFirerate.ToGDEDict(plusFirerateKey) );
			dict.Merge( true, plusSkillCooltimes.ToGDEDict(plusSkillCooltimesKey) );
			dict.Merge( true, plusSkillDurations.ToGDEDict(plusSkillDurationsKey) );
			dict.Merge( true, plusSkills.ToGDEDict(plusSkillsKey) );
			return dict;
		}

		public override void UpdateCustomItems(bool rebuildKeyList)
		{
			// UpdateItem both: more complicated items first, and simple items first. Depending on how the user is retrieving custom items from this class.
			if (plusSkills != null) { for(int i_plusSkills=0; i_plusSkills<plusSkills.Count; i_plusSkills++) {
				// Each skill is handed to the manager before its own nested items are updated, so
				// the whole tree below this weapon is visited depth first.
				GDEDataManager.UpdateItem( plusSkills[i_plusSkills], rebuildKeyList );
				plusSkills[i_plusSkills].UpdateCustomItems(rebuildKeyList);
			} }
		}

		public override void LoadFromDict(string dataKey, Dictionary<string, object> dict)
		{
			// _key is set first so both branches, and any later setter calls, address this item; a
			// null dict falls back to saved data alone.
			_key = dataKey;
			if (dict == null)
			{
				LoadFromSavedData(dataKey);
				return;
			}
			dict.TryGetInt(plusAttackRangeKey, out _plusAttackRange);
			dict.TryGetInt(plusMovingSpeedKey, out _plusMovingSpeed);
			dict.TryGetInt(plusHealthKey, out _plusHealth);
			dict.TryGetInt(plusDamageKey, out _plusDamage);
			dict.TryGetInt(plusFirerateKey, out _plusFirerate);
			dict.TryGetIntList(plusSkillCooltimesKey, out plusSkillCooltimes);
			dict.TryGetIntList(plusSkillDurationsKey, out plusSkillDurations);
			dict.TryGetCustomList(plusSkillsKey, out plusSkills);
			// Runs after the dict reads, so whatever GDEDataManager returns for this key replaces
			// the values just taken from dict.
			LoadFromSavedData(dataKey);
		}

		public override void LoadFromSavedData(string dataKey)
		{
			_key = dataKey;
			// Each field's current value is passed in and the returned value replaces it; the
			// private fields are written directly, so no setter write-back happens.
			_plusAttackRange = GDEDataManager.GetInt( _key, plusAttackRangeKey, _plusAttackRange );
			_plusMovingSpeed = GDEDataManager.GetInt( _key, plusMovingSpeedKey, _plusMovingSpeed );
			_plusHealth = GDEDataManager.GetInt( _key, plusHealthKey, _plusHealth );
			_plusDamage = GDEDataManager.GetInt( _key, plusDamageKey, _plusDamage );
			_plusFirerate = GDEDataManager.GetInt( _key, plusFirerateKey, _plusFirerate );
			plusSkillCooltimes = GDEDataManager.GetIntList( _key, plusSkillCooltimesKey, plusSkillCooltimes );
			plusSkillDurations = GDEDataManager.GetIntList( _key, plusSkillDurationsKey, plusSkillDurations );
			plusSkills = GDEDataManager.GetCustomList( _key, plusSkillsKey, plusSkills );
		}
		#endregion // SaveLoad

		#region Clone
		// Shallow Clone - DOES NOT CLONE LIST ITEMS!!! Used to clone based on an existing item, so you can then edit and save that item.
		public GDEWeaponData ShallowClone()
		{
			// A fresh GUID key keeps the clone from sharing stored data with this item, and the
			// constructor registers that key.
			string uniqueKey = Guid.NewGuid().ToString();
			GDEWeaponData newData = new GDEWeaponData(uniqueKey);
			// Assigning through the properties writes each value to the manager under the new key,
			// but only when it differs from the field's default: a plusHealth of 0 is never
			// written, while a plusHealth of 5 triggers SetInt.
			newData.plusAttackRange = this.plusAttackRange;
			newData.plusMovingSpeed = this.plusMovingSpeed;
			newData.plusHealth = this.plusHealth;
			newData.plusDamage = this.plusDamage;
			newData.plusFirerate = this.plusFirerate;
			// The lists are copied so the clone can add or remove entries on its own, then stored
			// with the Set_ calls; the GDESkillData objects inside plusSkills are still shared
			// with this item.
			newData.plusSkillCooltimes = new List<int>(this.plusSkillCooltimes);
			newData.Set_plusSkillCooltimes();
			newData.plusSkillDurations = new List<int>(this.plusSkillDurations);
			newData.Set_plusSkillDurations();
			newData.plusSkills = new List<GDESkillData>(this.plusSkills);
			newData.Set_plusSkills();
			return newData;
		}
		
		// Deep Clone - Clones the complete object tree!!! Used to clone based on an existing item, so you can then edit and save that item.
		public GDEWeaponData DeepClone()
		{
			// Starts from the shallow copy, then swaps the shared skill list for a list of
			// deep-cloned skills.
			var newItem = ShallowClone();
			newItem.plusSkills = new List<GDESkillData>();
			if (this.plusSkills != null)
			{
				foreach( var listItem in (List<GDESkillData>)this.plusSkills )
				{
					newItem.plusSkills.Add( listItem.DeepClone() );
				}
			}
			// Stores the replaced list, overwriting the one ShallowClone stored.
			newItem.Set_plusSkills();
			return newItem;
		}
		#endregion // Clone

		#region Reset
		public void Reset_plusAttackRange()
		{
			// The manager value is reset first, then the item's dictionary is fetched and the
			// field is read back from it without going through the setter; the other single-field
			// resets follow the same steps.
			GDEDataManager.ResetToDefault( _key, plusAttackRangeKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetInt(plusAttackRangeKey, out _plusAttackRange);
		}
		public void Reset_plusMovingSpeed()
		{
			GDEDataManager.ResetToDefault( _key, plusMovingSpeedKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetInt(plusMovingSpeedKey, out _plusMovingSpeed);
		}
		public void Reset_plusHealth()
		{
			GDEDataManager.ResetToDefault( _key, plusHealthKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetInt(plusHealthKey, out _plusHealth);
		}
		public void Reset_plusDamage()
		{
			GDEDataManager.ResetToDefault( _key, plusDamageKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetInt(plusDamageKey, out _plusDamage);
		}
		public void Reset_plusFirerate()
		{
			GDEDataManager.ResetToDefault( _key, plusFirerateKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetInt(plusFirerateKey, out _plusFirerate);
		}
		public void Reset_plusSkillCooltimes()
		{
			GDEDataManager.ResetToDefault( _key, plusSkillCooltimesKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetIntList(plusSkillCooltimesKey, out plusSkillCooltimes);
		}
		public void Reset_plusSkillDurations()
		{
			GDEDataManager.ResetToDefault( _key, plusSkillDurationsKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetIntList(plusSkillDurationsKey, out plusSkillDurations);
		}
		public void Reset_plusSkills()
		{
			GDEDataManager.ResetToDefault( _key, plusSkillsKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			// After the default list is read from the dictionary, it is replaced by what
			// GetCustomList returns, and every skill in that list has ResetAll called, so the
			// reset reaches nested items.
			dictForKey.TryGetCustomList(plusSkillsKey, out plusSkills);
			plusSkills = GDEDataManager.GetCustomList( _key, plusSkillsKey, plusSkills );
			plusSkills.ForEach( x => x.ResetAll() );
		}
		public void ResetAll()
		{
			// Resets all eight stored fields of this item in the manager.
			GDEDataManager.ResetToDefault( _key, plusSkillCooltimesKey );
			GDEDataManager.ResetToDefault( _key, plusAttackRangeKey );
			GDEDataManager.ResetToDefault( _key, plusMovingSpeedKey );
			GDEDataManager.ResetToDefault( _key, plusHealthKey );
			GDEDataManager.ResetToDefault( _key, plusDamageKey );
			GDEDataManager.ResetToDefault( _key, plusFirerateKey );
			GDEDataManager.ResetToDefault( _key, plusSkillsKey );
			GDEDataManager.ResetToDefault( _key, plusSkillDurationsKey );
			// Reset_plusSkills resets the skill list again and then calls ResetAll on each skill,
			// reaching the nested items.
			Reset_plusSkills();
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			// Reloads every field, first from the reset dictionary and then from saved data,
			// through LoadFromDict, so the in-memory values match the manager.
			LoadFromDict( _key, dictForKey );
		}
		#endregion // Reset
	}
	
}
