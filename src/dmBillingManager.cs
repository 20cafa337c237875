/*
 * Tracks the state of one store purchase for others to poll with GetProgress and reset with
 * IdleProgress; the static calls go through the registered instance, so one must have woken first.
 */
using UnityEngine;

public class dmBillingManager : MonoBehaviour
{
	public static dmBillingManager instance;

	BillingProgress progress = BillingProgress.Idle;

	void Awake()
	{
		instance = this;
	}

	public BillingProgress GetProgress()
	{
		return progress;
	}

	public void IdleProgress()
	{
		progress = BillingProgress.Idle;
	}

	public static void purchase(string productId)
	{
		Debug.Log("dmBillingManager::purchase " + productId);
		// Set before the store call, so a callback that runs at once still leaves its result
		// rather than InProgress.
		instance.progress = BillingProgress.InProgress;
		Store.Purchase(productId, (ok, error) =>
		{
			if (ok)
			{
				Debug.Log("dmBillingManager::purchase 성공 " + productId);
				instance.progress = BillingProgress.Sucessful;
			}
			else
			{
				Debug.LogWarning("dmBillingManager::purchase 실패 - " + error);
				instance.progress = BillingProgress.Failed;
			}
		});
	}

	public static void consume(string productId)
	{
		Store.Consume(productId, (ok, error) =>
		{
			if (ok)
				Debug.Log("dmBillingManager::consume 성공 " + productId);
			else
				Debug.LogWarning("dmBillingManager::consume 실패 - " + error);
		});
	}
}
