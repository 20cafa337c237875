using UnityEngine;

public class dmGetTouch : MonoBehaviour {
	/// <summary>
	/// Static, so the flag lasts across scene loads and the version request is sent once per run.
	/// </summary>
	public static bool hasShowUpdateNotice = false;

	// Update is called once per frame
	void Update ()
	{
		//터치가 한번이라도 발생했다면 1회성으로 버전 인증을 체크한다.
		if (Input.touchCount > 0)
		{
			VersionCheck();
		}
		
	}

	public void VersionCheck()
	{
		if (!hasShowUpdateNotice)
		{
			hasShowUpdateNotice = true;
			// The flag is set before the request is sent, so touches in later frames cannot start
			// it again.
			HttpMgr.instance.loadVersion.Perform();
		}
	}
}
