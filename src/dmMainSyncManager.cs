/*
 * Polls every 0.01 seconds until dmAccountDataManager.instance exists, then sets isInitComplete so
 * that other components can wait for the main scene to be ready.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class dmMainSyncManager : MonoBehaviour
{
	public static dmMainSyncManager instance;
	
	public bool isInitComplete;

	IEnumerator Init()
	{
		instance = this;
		while (true)
		{
			//MainScene에서 가장 늦게 초기화 되는 컴포넌트를 체크.
			if (dmAccountDataManager.instance != null)
			{
				isInitComplete = true;
				yield break;
			}
			yield return new WaitForSeconds(0.01f);
		}
	}
	
	void Start()
	{
		StartCoroutine(Init());
	}
}
