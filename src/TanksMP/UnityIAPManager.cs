/*
 * Component holding a license key string and a static string-carrying purchase-failure event.
 */
using UnityEngine;
using System;

namespace TanksMP
{ 
    public class UnityIAPManager : MonoBehaviour
    {
		public string googlePlayLicenseKey;

		public static event Action<string>   purchaseFailedEvent;
   }
}
