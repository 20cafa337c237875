/*
 * A serializable record of one skill's timing fields, function name, audio and particle assets,
 * with no logic.
 */
using UnityEngine;

namespace TanksMP
{
	[System.Serializable]
	public class SkillData
	{
		public float nextFire;
		public float cooltime;
		public float skillDuration;
		public string skillFuncName;
		public AudioClip audio_skill;
		public GameObject particle_skill;
		public bool isTurnOn;
	}
}
