/*
 * Drives one shop entry for a tank. Awake marks it purchased when PlayerPrefs has a key equal to
 * the encrypted id, or shows its select button if it cannot be bought. Start selects it when the
 * stored active tank decrypts to its value. Selecting it stores that value encrypted under
 * "TM_activeTank".
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TanksMP
{
	public class IAPProduct : MonoBehaviour
	{
		public string id;
		public int value;
		public bool buyable = true;
		public GameObject buyButton;
		public GameObject sold;
		public GameObject selectButton;
		public GameObject selected;



		private void Awake ()
		{
			if (PlayerPrefs.HasKey(Encryptor.Encrypt(id)))
			{
				Purchased();
			}
			else if (!buyable)
			{
				buyButton.SetActive(false);
				selectButton.SetActive(true);
			}
		}

		private void Start ()
		{
			if (Encryptor.Decrypt(PlayerPrefs.GetString("TM_activeTank")) == value.ToString())
			{
				IsSelected(true);
			}
		}

		public void Purchase ()
		{
		}

		public void Purchased ()
		{
			buyButton.SetActive(false);
			if (sold) sold.SetActive(true);
		}

		public void IsSelected (bool thisSelect)
		{
			// An item still showing its buy button can be neither selected nor deselected.
			if (buyButton.activeInHierarchy)
			{
				return;
			}

			if (thisSelect)
			{
				Toggle thisToggle = selectButton.GetComponent<Toggle>();

				if (thisToggle.group)
				{
					// The true argument includes inactive siblings; calling IsSelected(false) on
					// them only restores their buttons and never walks the group again.
					IAPProduct[] others = thisToggle.group.GetComponentsInChildren<IAPProduct>(true);

					for (int i = 0; i < others.Length; i++)
					{
						if (others[i].selectButton != null && others[i] != this)
						{
							others[i].IsSelected(false);
						}
					}
				}

				thisToggle.isOn = true;
				selectButton.SetActive(false);
				if (selected) selected.SetActive(true);

				PlayerPrefs.SetString("TM_activeTank", Encryptor.Encrypt(value.ToString()));
			}
			else
			{
				if (selectButton) selectButton.SetActive(true);
				if (selected) selected.SetActive(false);
			}
		}
	}
}
