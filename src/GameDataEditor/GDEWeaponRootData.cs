/*
 * Holds three lists of GDEWeaponData, named pistol, rifle and sniper, for one root item, and keeps
 * them in step with GDEDataManager under _key. The lists are written to the manager only by their
 * Set_ methods. Loading, updating, cloning and resetting walk each list and pass the work down to
 * every weapon, and through each weapon to its skills.
 */
namespace GameDataEditor
{
	using System.Collections.Generic;
	using System;
	
	public class GDEWeaponRootData
		: IGDEData
	{
		#region Key
		private static string pistolKey = "pistol";
		private static string rifleKey = "rifle";
		private static string sniperKey = "sniper";
		#endregion // Key
	
		#region Variables
		/// <summary>
		/// Editing this list does not write to the manager; call Set_pistol afterwards. The rifle
		/// and sniper lists work the same way.
		/// </summary>
		public List<GDEWeaponData> pistol;
		public void Set_pistol()
		{
			GDEDataManager.SetCustomList( _key, pistolKey, pistol );
		}
		public List<GDEWeaponData> rifle;
		public void Set_rifle()
		{
			GDEDataManager.SetCustomList( _key, rifleKey, rifle );
		}
		public List<GDEWeaponData> sniper;
		public void Set_sniper()
		{
			GDEDataManager.SetCustomList( _key, sniperKey, sniper );
		}

		#endregion //Variables
	
		#region Constructor
		public GDEWeaponRootData( string key )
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
			// Tags the dictionary with the WeaponRoot schema, then merges in the entries that
			// ToGDEDict produces for each list.
			var dict = new Dictionary<string,object>() { {"_gdeSchema", "WeaponRoot"} };
			dict.Merge( true, pistol.ToGDEDict(pistolKey) );
			dict.Merge( true, rifle.ToGDEDict(rifleKey) );
			dict.Merge( true, sniper.ToGDEDict(sniperKey) );
			return dict;
		}

		public override void UpdateCustomItems(bool rebuildKeyList)
		{
			// UpdateItem both: more complicated items first, and simple items first. Depending on how the user is retrieving custom items from this class.
			if (pistol != null) { for(int i_pistol=0; i_pistol<pistol.Count; i_pistol++) {
				GDEDataManager.UpdateItem( pistol[i_pistol], rebuildKeyList );
				pistol[i_pistol].UpdateCustomItems(rebuildKeyList);
			} }
			if (rifle != null) { for(int i_rifle=0; i_rifle<rifle.Count; i_rifle++) {
				GDEDataManager.UpdateItem( rifle[i_rifle], rebuildKeyList );
				rifle[i_rifle].UpdateCustomItems(rebuildKeyList);
			} }
			if (sniper != null) { for(int i_sniper=0; i_sniper<sniper.Count; i_sniper++) {
				GDEDataManager.UpdateItem( sniper[i_sniper], rebuildKeyList );
				sniper[i_sniper].UpdateCustomItems(rebuildKeyList);
			} }
		}

		public override void LoadFromDict(string dataKey, Dictionary<string, object> dict)
		{
			_key = dataKey;
			if (dict == null)
			{
				LoadFromSavedData(dataKey);
				return;
			}
			// The lists are read from dict, then LoadFromSavedData replaces each one with what the
			// manager returns for this key.
			dict.TryGetCustomList(pistolKey, out pistol);
			dict.TryGetCustomList(rifleKey, out rifle);
			dict.TryGetCustomList(sniperKey, out sniper);
			LoadFromSavedData(dataKey);
		}

		public override void LoadFromSavedData(string dataKey)
		{
			_key = dataKey;
			// Each list is passed in and replaced by the list GetCustomList returns for _key.
			pistol = GDEDataManager.GetCustomList( _key, pistolKey, pistol );
			rifle = GDEDataManager.GetCustomList( _key, rifleKey, rifle );
			sniper = GDEDataManager.GetCustomList( _key, sniperKey, sniper );
		}
		#endregion // SaveLoad

		#region Clone
		// Shallow Clone - DOES NOT CLONE LIST ITEMS!!! Used to clone based on an existing item, so you can then edit and save that item.
		public GDEWeaponRootData ShallowClone()
		{
			// The clone gets a new GUID key and copies of the three lists, stored through the Set_
			// calls, but the GDEWeaponData objects inside are shared with this item.
			string uniqueKey = Guid.NewGuid().ToString();
			GDEWeaponRootData newData = new GDEWeaponRootData(uniqueKey);
			newData.pistol = new List<GDEWeaponData>(this.pistol);
			newData.Set_pistol();
			newData.rifle = new List<GDEWeaponData>(this.rifle);
			newData.Set_rifle();
			newData.sniper = new List<GDEWeaponData>(this.sniper);
			newData.Set_sniper();
			return newData;
		}
		
		// Deep Clone - Clones the complete object tree!!! Used to clone based on an existing item, so you can then edit and save that item.
		public GDEWeaponRootData DeepClone()
		{
			var newItem = ShallowClone();
			// Each list is replaced with deep clones of this item's weapons, each with its own new
			// key, and then stored again.
			newItem.pistol = new List<GDEWeaponData>();
			if (this.pistol != null)
			{
				foreach( var listItem in (List<GDEWeaponData>)this.pistol )
				{
					newItem.pistol.Add( listItem.DeepClone() );
				}
			}
			newItem.Set_pistol();
			newItem.rifle = new List<GDEWeaponData>();
			if (this.rifle != null)
			{
				foreach( var listItem in (List<GDEWeaponData>)this.rifle )
				{
					newItem.rifle.Add( listItem.DeepClone() );
				}
			}
			newItem.Set_rifle();
			newItem.sniper = new List<GDEWeaponData>();
			if (this.sniper != null)
			{
				foreach( var listItem in (List<GDEWeaponData>)this.sniper )
				{
					newItem.sniper.Add( listItem.DeepClone() );
				}
			}
			newItem.Set_sniper();
			return newItem;
		}
		#endregion // Clone

		#region Reset
		public void Reset_pistol()
		{
			// Resets the stored list, reads the default back, replaces it with what GetCustomList
			// returns and then resets each weapon, which in turn resets its skills; rifle and
			// sniper follow the same steps.
			GDEDataManager.ResetToDefault( _key, pistolKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetCustomList(pistolKey, out pistol);
			pistol = GDEDataManager.GetCustomList( _key, pistolKey, pistol );
			pistol.ForEach( x => x.ResetAll() );
		}
		public void Reset_rifle()
		{
			GDEDataManager.ResetToDefault( _key, rifleKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetCustomList(rifleKey, out rifle);
			rifle = GDEDataManager.GetCustomList( _key, rifleKey, rifle );
			rifle.ForEach( x => x.ResetAll() );
		}
		public void Reset_sniper()
		{
			GDEDataManager.ResetToDefault( _key, sniperKey );
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			dictForKey.TryGetCustomList(sniperKey, out sniper);
			sniper = GDEDataManager.GetCustomList( _key, sniperKey, sniper );
			sniper.ForEach( x => x.ResetAll() );
		}
		public void ResetAll()
		{
			// Resets the three stored lists here; the Reset_ calls below reset them once more and
			// also reset every weapon inside them.
			GDEDataManager.ResetToDefault( _key, rifleKey );
			GDEDataManager.ResetToDefault( _key, sniperKey );
			GDEDataManager.ResetToDefault( _key, pistolKey );
			Reset_pistol();
			Reset_rifle();
			Reset_sniper();
			Dictionary<string, object> dictForKey;
			GDEDataManager.Get( _key, out dictForKey );
			// Reloads all three lists into memory through LoadFromDict, which ends with the
			// saved-data pass.
			LoadFromDict( _key, dictForKey );
		}
		#endregion // Reset
	}
	
}
