// Stand-in for the Xffect effects package: the effect component only switches itself on when activated.
using UnityEngine;

public class XffectComponent : MonoBehaviour
{
	public bool IsActive { get; private set; }

	public void Activate()
	{
		IsActive = true;
		enabled = true;
		gameObject.SetActive(true);
	}
}
