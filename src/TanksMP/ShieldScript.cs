/*
 * Networked shield. An RPC tints its first child's mesh blue for the local player's team and red
 * for any other team, then records the owning team. On the owning client it schedules a network
 * destroy after despawnDelay seconds.
 */
using UnityEngine;

namespace TanksMP
{
	public class ShieldScript : Photon.MonoBehaviour 
	{
		public AudioClip explosionClip;

		public GameObject explosionFX;

		[HideInInspector] public int ownerTeam = 0;

		public float despawnDelay = 1f;

		private Color red = new Color(1, 0.5f, 0.5f, 0.5f);
		private Color blue = new Color(0.5f, 0.5f, 1, 0.5f);

		[PunRPC]
		private void RPC_Activate(int teamIndex)
		{
			int myTeam = 0;
			// With no local player, the shield's own team is used, so the shield shows blue.
			if(GameManager.GetInstance().localPlayer != null)
			{
				myTeam = GameManager.GetInstance().localPlayer.GetView().GetTeam();
			}
			else
			{
				myTeam = teamIndex;
			}
			if (teamIndex != myTeam) // red
				transform.GetChild(0).GetComponent<MeshRenderer>().material.color = red;
			else transform.GetChild(0).GetComponent<MeshRenderer>().material.color = blue;

			ownerTeam = teamIndex;
			if(photonView.isMine)
			{
				Invoke("Destroy", despawnDelay);
			}
		}

		private void Destroy()
		{
			PhotonNetwork.Destroy(photonView);
		}
	}
}
