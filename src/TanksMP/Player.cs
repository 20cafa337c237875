/*
 * Runs one networked character in a Photon room, from input and targeting through shots, damage,
 * death and respawn. On the owning client, joystick and button listeners set flags that MEC
 * coroutine loops read to pick the nearest valid enemy, turn toward it, tint the range mark and
 * raise the animator's fire flag. An animation event then sends the shot as a PunRPC, and every
 * client spawns the projectile locally. TakeDamage writes health to the view's properties, credits
 * kills and assists, and starts the chain RpcRespawn, _RpcRespawn, RespawnCharacter, which ends in
 * ResetCharValues and ResetPosition. Stats come from game data tables for the chosen character or
 * the zombie, scaled by weapon percentage bonuses, and are reloaded on every respawn or zombie
 * switch. Awake must build skillData before ResetCharValues reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameDataEditor;
using Photon;
using MovementEffects;
namespace TanksMP
{
    /// <summary>
    /// Main player script: handles player health and shooting
    /// </summary>
    public class Player : Photon.PunBehaviour
    {
        /// <summary>
        /// Fog-of-war revealer, created by InitRevealer only in zombie mode. The Change* methods
        /// unregister it, edit it, then register it again.
        /// </summary>
        [HideInInspector]
        public Revealer _Revealer;
        [HideInInspector]
        public float VisionRange = 6;
        [HideInInspector]
        public float UpVision = 0.2f;
        [HideInInspector]
        public int Faction;
        [HideInInspector]
        public float TurnOffDelay;
        public GameObject HideObject;
        /// <summary>
        /// Set when a hide is pending, with StartTime holding the moment it began. These let the
        /// revealer loop wait out TurnOffDelay before hiding the model.
        /// </summary>
        bool Hide;
        float StartTime;

        [HideInInspector]
        public ObscuredFloat attackRange;
        [HideInInspector]
        public ObscuredFloat visionRange;
        [HideInInspector]
        public ObscuredInt maxHealth;
        [HideInInspector]
        public ObscuredFloat moveSpeed;
        [HideInInspector]
        public ObscuredInt gage;
        [HideInInspector]
        public GameObject range_mark;
        /// <summary>
        /// Object the camera follows while this character is dead. _RpcRespawn falls back to this
        /// character's own object when it is null.
        /// </summary>
        [HideInInspector]
        public GameObject killedBy;
        [HideInInspector]
        public FollowTarget camFollow;
        [HideInInspector]
        public Animator ani;
        /// <summary>
        /// Per-shot damage after the weapon's percentage bonus. CmdShoot reads it on each receiving
        /// client to set projectile damage.
        /// </summary>
        private ObscuredInt damage;

        /// <summary>
        /// Recent attackers. TakeDamage adds an entry or resets its counter to 10.
        /// _assistListControl takes one off every 0.1 s, so an attacker stays listed for about one
        /// second after its last hit.
        /// </summary>
        public List<AssistGuy> assistList = new List<AssistGuy>();

        public CharacterLifeState charState = CharacterLifeState.Alived;

        /// <summary>
        /// Multiplier on moveSpeed in Move. It is 1 normally and 1.7 while the speed skill runs.
        /// </summary>
        private ObscuredFloat extraMoveSpeed = 1.0f;
        /// <summary>
        /// Cleared by skills that root the character for their wind-up. Move returns early while it
        /// is false.
        /// </summary>
        private bool isMovable = true;

        private bool isMoving = false;
        private bool isAttackBtnPressed = false;
        private bool isJoysticTouched = false;
        /// <summary>
        /// Nearest valid enemy, written by the active target routine and read by the attack, HUD
        /// and move logic. It is only refreshed while the attack button is held, so a stale value
        /// can remain after release.
        /// </summary>
        private Player lastTarget;

        private int ultimateSkillCount = 0;
        /// <summary>
        /// Only zero versus non-zero matters here: a non-zero value turns the next normal shot into
        /// a power shot, and ShootProjectile then sets it back to zero.
        /// </summary>
        private int ultimateSkillDamage = 0;
        /// <summary>
        /// While true, _fire sends a second normal shot 0.1 s after the first.
        /// </summary>
        private bool isDoubleAttack = false;

        private List<Player> targetPlayers;

        #region Unity fields
        private Rigidbody rb;

        /// <summary>
        /// FixedUpdate refreshes the debug label only on every fifth physics step, counted by
        /// frame.
        /// </summary>
        private int updateFrame = 5;
        private int frame = 0;
        public Text DebugLabel;
        public string[] debugStrings;

        public Text label;
        public EnergyBar healthSlider;
        public Slider shieldSlider;

        public AudioClip shotClip;
        public AudioClip explosionClip;

        /// <summary>
        /// Muzzle effects: a human picks one of indices 0–2 at random and a zombie uses index 3, so
        /// the array needs at least four entries.
        /// </summary>
        public GameObject[] shotFX;
        public GameObject explosionFX;
        public Transform turret;
        public Transform shotPos;

        /// <summary>
        /// Bullet prefabs for CmdShoot: 0 is a human's normal shot, 1 is the power shot, 2 is a
        /// zombie's normal shot.
        /// </summary>
        public GameObject[] bullets;
        public SkinnedMeshRenderer[] characterRenderers;

        public AudioClip[] footStep;

        public GameObject blobShadow;

        public float firstShotDelay;
        public int maximumWaitForSecond;

        /// <summary>
        /// Skill projectile prefabs for CmdShoot: 0 is the energy ball, 1 the laser, 2 the iron
        /// cannon.
        /// </summary>
        public GameObject[] projectiles;
        public dmCharacterManager characterManager;
        /// <summary>
        /// One entry per UI button: 0 is the normal attack and 1–3 are skills. It is allocated in
        /// InitAllMyViewsOnlyOnce and filled by the Load*Values methods.
        /// </summary>
        public SkillData[] skillData;
        #endregion


        /// <summary>
        /// Polls every 0.1 s until a RevealerScript is found, then hands it the faction and range.
        /// Once the wait passes maximumWaitForSecond it logs an error on every further retry but
        /// keeps polling; only finding the component ends the loop.
        /// </summary>
        IEnumerator<float> _SetViewFactionAndVisionRange(int _faction, float _visionRange)
        {
            float waitSecond = 0;
            RevealerScript revealscript = GetView().GetComponent<RevealerScript>();
            while (revealscript == null)
            {
                yield return Timing.WaitForSeconds(.1f);
                waitSecond += .1f;
                revealscript = GetComponent<RevealerScript>();

                if (waitSecond > maximumWaitForSecond) { Debug.LogError("Maximum Wait Second Over!"); }
            }
            revealscript.ChangeFactionAndRange(_faction, _visionRange);
        }

        /// <summary>
        /// Tints the label and health bar white/blue for the local player's side and red for the
        /// other side. In Debug mode it also sets the see-through outline color. In Zombie mode it
        /// clears that outline and colors this player's name slot in the UI red for a zombie and
        /// blue for a human, in both branches.
        /// </summary>
        public void SetPlayerComponentsColor(bool isAllianceToThisClient)
        {
            Debug.Log("SetPlayerComponentsColor");
            if (isAllianceToThisClient)
            {
                Color hpblue = dmHexColors.GetColor(dmColor.blue);
                label.color = Color.white;
                healthSlider.transform.GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spriteBarColor = hpblue;
                for (int index = 0; index < characterRenderers.Length; index++)
                {
                    if (GetMode() == GameMode.Debug)
                    {
                        characterRenderers[index].material.SetColor("_SeeThroughColor", Color.green);
                    }
                    if (GetMode() == GameMode.Zombie)
                    {
                        var teamIndex = GetView().GetActualTeam();
                        var order = GetView().GetOrder();
                        characterRenderers[index].material.SetColor("_SeeThroughColor", new Color(0, 0, 0, 0));

                        if (GetView().GetIsZombie())
                        {
                            // Name slots are laid out five per team with order starting at 1. For
                            // example, team 1 with order 2 selects slot 1*5+2-1 = 6.
                            GameManager.GetInstance().ui.name[teamIndex * 5 + order - 1].color = Color.red;
                        }
                        else
                        {
                            GameManager.GetInstance().ui.name[teamIndex * 5 + order - 1].color = Color.blue;
                        }
                    }
                }
            }
            else
            {
                Color hpred = dmHexColors.GetColor(dmColor.red);
                label.color = hpred;
                healthSlider.transform.GetComponent<EnergyBarToolkit.FilledRendererUGUI>().spriteBarColor = hpred;
                for (int index = 0; index < characterRenderers.Length; index++)
                {
                    if (GetMode() == GameMode.Debug)
                        characterRenderers[index].material.SetColor("_SeeThroughColor", hpred);
                    if (GetMode() == GameMode.Zombie)
                    {
                        var teamIndex = GetView().GetActualTeam();
                        var order = GetView().GetOrder();
                        characterRenderers[index].material.SetColor("_SeeThroughColor", new Color(0, 0, 0, 0));

                        if (GetView().GetIsZombie())
                        {
                            GameManager.GetInstance().ui.name[teamIndex * 5 + order - 1].color = Color.red;
                        }
                        else
                        {
                            GameManager.GetInstance().ui.name[teamIndex * 5 + order - 1].color = Color.blue;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Waits 0.1 s before the UI rebuilds the minimap, giving the zombie switch that sent
        /// CmdResetMinimap time to take effect.
        /// </summary>
        IEnumerator<float> _MinimapReset()
        {
            yield return Timing.WaitForSeconds(0.1f);
            GameManager.GetInstance().ui.ResetMinimap();
        }

        /// <summary>
        /// Drives one button's cooldown overlay every 0.01 s until skillData[i].nextFire passes. On
        /// the first tick after that it hides the dark overlay, zeroes the slider and ends.
        /// </summary>
        IEnumerator<float> _Cooltime(int i)
        {
            while (true)
            {
                if (skillData[i].nextFire > Time.time)
                {
                    if (!GameManager.GetInstance().ui.btns[i].btnDisableBlack.enabled) { GameManager.GetInstance().ui.btns[i].btnDisableBlack.enabled = true; }
                    // Fill percent equals the elapsed share of the cooldown. With cooltime 4 and 1
                    // s left: (1 - 1/4) * 100 = 75.
                    GameManager.GetInstance().ui.btns[i].cooltime_slider.value = (1f - (skillData[i].nextFire - Time.time) / skillData[i].cooltime) * 100;
                }
                else
                {
                    GameManager.GetInstance().ui.btns[i].btnDisableBlack.enabled = false;
                    GameManager.GetInstance().ui.btns[i].cooltime_slider.value = 0f;
                    yield break;
                }
                yield return Timing.WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Recolors every button every 0.05 s: blue with a filling slider while cooling down, red
        /// with an empty slider when ready. Entries with a zero cooltime are left untouched.
        /// </summary>
        IEnumerator<float> _draw_Cooltime()
        {
            while (true)
            {
                for (int index = 0; index < GameManager.GetInstance().ui.btns.Length; index++)
                {
                    if (skillData[index].nextFire > Time.time)
                    {
                        if (skillData[index].cooltime != 0)
                        {
                            GameManager.GetInstance().ui.btns[index].btn.normalColor = Color.blue;
                            GameManager.GetInstance().ui.btns[index].cooltime_slider.value = (1f - (skillData[index].nextFire - Time.time) / skillData[index].cooltime) * 100;
                        }
                    }
                    else
                    {
                        if (skillData[index].cooltime != 0)
                        {
                            GameManager.GetInstance().ui.btns[index].cooltime_slider.value = 0f;
                            GameManager.GetInstance().ui.btns[index].btn.normalColor = Color.red;
                        }
                    }
                }
                yield return Timing.WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// While attack is held, every 0.01 s this picks the nearest living Player within
        /// attackRange whose zombie flag differs from this player's. This player has the same flag
        /// as itself, so it can never be picked. If nothing qualifies, lastTarget becomes null.
        /// </summary>
        IEnumerator<float> _GetTargetRoutineForZombieMode()
        {
            while (true)
            {
                if (isAttackBtnPressed)
                {
                    Player[] objects = FindObjectsOfType(typeof(Player)) as Player[];
                    if (objects.Length > 0)
                    {
                        // Sentinel larger than any expected distance, so the first player in range
                        // always becomes the candidate.
                        float shortestDistance = 999999;
                        int closest = -1;

                        for (int i = 0; i <= objects.Length - 1; i++)
                        {
                            float distance = Vector3.Distance(transform.position, objects[i].transform.position);

                            if (distance < attackRange && (GetView().GetIsZombie() != objects[i].GetView().GetIsZombie()) && objects[i].charState != CharacterLifeState.Dead && shortestDistance > distance)
                            {
                                closest = i;
                                shortestDistance = distance;
                            }
                        }

                        if (closest != -1)
                        {
                            lastTarget = objects[closest];
                        }
                        else
                        {
                            lastTarget = null;
                        }
                    }
                }
                yield return Timing.WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Same nearest-enemy search as the zombie variant, but enemies are told apart by team and
        /// the scan runs every 0.1 s. Having the same team also keeps this player from picking
        /// itself.
        /// </summary>
        IEnumerator<float> _GetTargetRoutine()
        {
            while (true)
            {
                if (isAttackBtnPressed)
                {
                    Player[] objects = FindObjectsOfType(typeof(Player)) as Player[];
                    if (objects.Length > 0)
                    {
                        float shortestDistance = 999999;
                        int closest = -1;

                        for (int i = 0; i <= objects.Length - 1; i++)
                        {
                            float distance = Vector3.Distance(transform.position, objects[i].transform.position);

                            if (distance < attackRange && (GetView().GetTeam() != objects[i].GetView().GetTeam()) && objects[i].charState != CharacterLifeState.Dead && shortestDistance > distance)
                            {
                                closest = i;
                                shortestDistance = distance;
                            }
                        }

                        if (closest != -1)
                        {
                            lastTarget = objects[closest];
                        }
                        else
                        {
                            lastTarget = null;
                        }
                    }
                }
                yield return Timing.WaitForSeconds(0.1f);
            }
        }

        //Sight Range(Rough judgement)
        public static bool Sight(Vector3 target, Vector3 myPos, Vector3 myViewDir, float myViewDist, float myViewAng)
        {
            bool inSight = false;

            float ang = Vector2.Angle(DirGet2D(myPos, target), VecGet2D(myViewDir));

            if (ang <= myViewAng / 2 && DistGet2D(myPos, target) < myViewDist)
                inSight = true;

            return inSight;
        }

        /// <summary>
        /// Drops height: (x, y, z) becomes (x, z) so the sight tests ignore elevation.
        /// </summary>
        public static Vector2 VecGet2D(Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        public static Vector2 DirGet2D(Vector3 v1, Vector3 v2)
        {
            return (VecGet2D(v2) - VecGet2D(v1)).normalized;
        }

        public static float DistGet2D(Vector3 v1, Vector3 v2)
        {
            return Vector2.Distance(VecGet2D(v1), VecGet2D(v2));
        }

        /// <summary>
        /// Keeps the range mark centered on the player while attack is held. It is tinted a faint
        /// red when a target is locked and a faint blue otherwise. state records that the mark is
        /// shown, so releasing the button hides it once instead of on every tick.
        /// </summary>
        IEnumerator<float> _Hud_control()
        {
            int state = 0;
            while (true)
            {
                if (isAttackBtnPressed)
                {
                    state = 1;
                    range_mark.transform.position = transform.position;
                    Color colorEnemy = new Color(0.5f, 0.1f, 0.1f, 0.15f);
                    Color colorFriend = new Color(0.1f, 0.1f, 0.5f, 0.15f);

                    if (lastTarget != null)
                    {
                        range_mark.GetComponent<Renderer>().material.SetColor("_TintColor", colorEnemy);
                    }
                    else
                    {
                        range_mark.GetComponent<Renderer>().material.SetColor("_TintColor", colorFriend);
                    }
                    range_mark.SetActive(true);
                }
                else if (state != 0 && isAttackBtnPressed == false)
                {
                    state = 0;
                    range_mark.SetActive(false);
                }
                yield return Timing.WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Animator "state" is the value set here and by Move (1) and MoveEnd (0). While attack is
        /// held with a target, the player turns to face it on the flat plane and sets state 2.
        /// Without a target, state 2 is set only if the player isn't moving (state 1). Idle is
        /// restored only when attack is released and the player is not moving.
        /// </summary>
        IEnumerator<float> _AttackRoutine()
        {
            while (true)
            {
                if (isAttackBtnPressed && lastTarget != null)
                {
                    Vector3 dir = lastTarget.gameObject.transform.position - transform.position;
                    dir.y = 0;
                    transform.rotation = Quaternion.LookRotation(dir);
                    ani.SetInteger("state", 2);
                }
                else if (isAttackBtnPressed && lastTarget == null)
                {
                    if (ani.GetInteger("state") != 1)
                        ani.SetInteger("state", 2);
                }
                else if (isAttackBtnPressed == false && !isMoving)
                {
                    ani.SetInteger("state", 0);
                }

                // Only raises the fire flag. The shot itself comes later from the animation event
                // Ani_Fire_Event. With a target, the flag is raised only once the target lies
                // within the 10° cone and visionRange + 10.
                if (Time.time > skillData[0].nextFire && ani.GetInteger("state") == 2)
                {
                    if (lastTarget != null)
                    {
                        if (Sight(lastTarget.transform.position, transform.position, transform.forward, visionRange + 10, 10))
                        {
                            ani.SetBool("isFireReady", true);
                        }
                    }
                    else
                    {
                        ani.SetBool("isFireReady", true);
                    }
                }
                yield return Timing.WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Counts assist entries down every 0.1 s and drops those that reach zero. The countdown
        /// pauses while this player is dead.
        /// </summary>
        IEnumerator<float> _assistListControl()
        {
            while (true)
            {
                yield return Timing.WaitForSeconds(0.1f);
                if (charState == CharacterLifeState.Dead)
                {
                    continue;
                }
                for (var i = 0; i < assistList.Count; i++)
                {
                    assistList[i].time--;
                    if (assistList[i].time <= 0)
                    {
                        assistList.Remove(assistList[i]);
                        // Steps back after a removal so the entry that shifted into slot i is not
                        // skipped.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Sends one normal shot, or two 0.1 s apart under double attack. After a further 0.1 s it
        /// clears the fire flag and restarts the attack cooldown, so the cooldown counts from the
        /// end of the volley.
        /// </summary>
        IEnumerator<float> _fire()
        {
            ShootProjectile(MissileType.normal);
            if (isDoubleAttack)
            {
                yield return Timing.WaitForSeconds(.1f);
                ShootProjectile(MissileType.normal);
            }
            yield return Timing.WaitForSeconds(.1f);
            setIsFireReady(false);
            skillData[0].nextFire = Time.time + skillData[0].cooltime;
            Timing.RunCoroutine(_Cooltime(0));
        }

        /// <summary>
        /// Attack is held between button down and up, so the loops fire continuously while it is
        /// pressed. Skills 1–3 trigger on release instead.
        /// </summary>
        private void SetControlListener()
        {
            GameManager.GetInstance().ui.joystick[0].onMoveStart.AddListener(MoveStart);
            GameManager.GetInstance().ui.joystick[0].onMove.AddListener(Move);
            GameManager.GetInstance().ui.joystick[0].onTouchStart.AddListener(() => joy_touched(true));
            GameManager.GetInstance().ui.joystick[0].onTouchUp.AddListener(() => { MoveEnd(); joy_touched(false); });

            GameManager.GetInstance().ui.btns[0].btn.onDown.AddListener(() => SetIsAttackBtn(true));
            GameManager.GetInstance().ui.btns[0].btn.onUp.AddListener(() => SetIsAttackBtn(false));
            GameManager.GetInstance().ui.btns[1].btn.onUp.AddListener(() => UseSkill(1));
            GameManager.GetInstance().ui.btns[2].btn.onUp.AddListener(() => UseSkill(2));
            GameManager.GetInstance().ui.btns[3].btn.onUp.AddListener(() => UseSkill(3));
        }

        /// <summary>
        /// Applies a hit to this player's networked health. Hits are ignored before the round has
        /// loaded, during the zombie hide-and-stop phase, and when the room clock reads 0. A lethal
        /// hit credits the shooter with a kill, this player with a death, every other listed
        /// attacker with an assist, and the shooter's team with a point. It then either ends the
        /// game or starts a respawn on all clients.
        /// </summary>
        public void TakeDamage(dmProjectileBase bullet)
        {
            if (!bullet)
            {
                return;
            }

            if (bullet.owner == null)
            {
                return;
            }

            if (PhotonNetwork.room.GetGameState() <= RpcGameState.RoundLoading || GetMode() == GameMode.Zombie && PhotonNetwork.room.GetRoundTime() == dmTimeCode.hideAndStopTime || PhotonNetwork.room.GetTime() == 0)
            {
                return;
            }

            // Health and shield are read from the view's properties rather than local fields, so
            // each hit works from the last synced value.
            ObscuredInt health = GetView().GetHealth();
            ObscuredInt shield = GetView().GetShield();
            bool alreadyListed = false;
            int i;
            for (i = 0; i < assistList.Count; i++)
            {
                if (assistList[i].assister == bullet.owner.gameObject)
                {
                    alreadyListed = true;
                    // A repeat hit from the same attacker only resets its assist countdown to 10,
                    // so each attacker appears at most once in the list.
                    assistList[i].time = 10;
                    break;
                }
            }
            if (!alreadyListed)
            {
                assistList.Add(new AssistGuy(bullet.owner.gameObject, 10));
            }

            health -= bullet.damage;

            if (health <= 0)
            {
                // If the game ended before this hit, no kill, death or score is recorded.
                if (GameManager.GetInstance().IsGameOver())
                {
                    return;
                }

                Player enemy = bullet.owner.GetComponent<Player>();
                enemy.GetView().AddKill(1);
                GetView().AddDeath(1);

                // The killer is skipped, so it earns a kill but not an assist as well. Every
                // listed object is assumed to carry a Player.
                foreach (AssistGuy a in assistList)
                {
                    if (a.assister != enemy.gameObject)
                    {
                        a.assister.GetComponent<Player>().GetView().AddAssist(1);
                    }
                }
                assistList.Clear();

                // IDs and teams are cast to short to shrink the RPC. RPC_AddKillMsg uses the team
                // values as indexes into its two color tags.
                photonView.RPC("RPC_AddKillMsg", PhotonTargets.AllViaServer, (short)enemy.GetView().viewID, (short)enemy.GetView().GetTeam(), (short)GetView().viewID, (short)GetView().GetTeam());

                int teamIndex = enemy.GetView().GetTeam();
                PhotonNetwork.room.AddScore(teamIndex);
                // Checked again after adding the point, because this kill may have been the one
                // that ends the game. If so, the room is closed to new players and moves to the
                // result state instead of respawning.
                if (GameManager.GetInstance().IsGameOver())
                {
                    PhotonNetwork.room.IsOpen = false;
                    PhotonNetwork.room.SetGameState(GameStateForMaster.GameResult);
                }
                else
                {
                    // Health is pinned at 0 rather than the negative value, before all clients run
                    // the death sequence.
                    GetView().SetHealth(0);
                    photonView.RPC("RpcRespawn", PhotonTargets.All);
                }
            }
            else
            {
                GetView().SetHealth(health);
            }
        }

        /// <summary>
        /// Runs a skill only once its cooldown has passed, then calls by name the method stored in
        /// skillData[n].skillFuncName, for example Skill_speed. Slot 3, the ultimate, starts no
        /// cooldown overlay; its button is governed by the energy gage instead.
        /// </summary>
        private void UseSkill(int n)
        {
            if (Time.time > skillData[n].nextFire)
            {
                skillData[n].nextFire = Time.time + skillData[n].cooltime;
                if (n != 3)
                {
                    Timing.RunCoroutine(_Cooltime(n));
                }
                Invoke(skillData[n].skillFuncName, 0);
            }
        }

        private void joy_touched(bool b)
        {
            isJoysticTouched = b;
        }

        private void MoveStart()
        {
            isMoving = true;
        }

        /// <summary>
        /// Called with the joystick direction while the stick is held. A non-zero direction turns
        /// the character to that direction relative to the camera yaw and sets the move animation.
        /// It then steps forward by moveSpeed * extraMoveSpeed * deltaTime through the rigidbody. A
        /// zero direction skips the turn but still steps along the current facing.
        /// </summary>
        private void Move(Vector2 direction = new Vector2())
        {
            if (isMovable == false)
                return;

            if (direction != Vector2.zero)
            {
                // No turning or moving while the shoot animation plays.
                if (ani.GetCurrentAnimatorStateInfo(0).IsName("Shoot"))
                    return;
                // Moving delays a ready attack by firstShotDelay. For example, with nextFire 10.0,
                // time 10.1 and a delay of 0.3, nextFire becomes 10.3, a 0.2 s wait. Once nextFire
                // is in the future, the check stops adding more.
                if (skillData[0].nextFire < Time.time)
                    skillData[0].nextFire += firstShotDelay;
                // While attacking a locked target, the character neither turns nor moves, so the
                // aim set by _AttackRoutine holds.
                if (isAttackBtnPressed && lastTarget != null)
                    return;
                transform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.y)) * Quaternion.Euler(0f, camFollow.camTransform.eulerAngles.y, 0f);
                ani.SetInteger("state", 1);
            }
            Vector3 move = transform.forward * moveSpeed * extraMoveSpeed * Time.deltaTime;
            rb.MovePosition(rb.position + move);
        }

        /// <summary>
        /// Clears any velocity left over from physics so the character stops at once when the stick
        /// is released.
        /// </summary>
        private void MoveEnd()
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            isMoving = false;
            ani.SetInteger("state", 0);
        }

        private void SetIsAttackBtn(bool b)
        {
            isAttackBtnPressed = b;
        }

        private void SetRangeMarkSizeWithAttackRange()
        {
            // The mark grows with attackRange: a range of 4 gives a 9 × 9 mark. The third axis
            // stays 1 because the mark is rotated 90° to lie flat.
            range_mark.transform.localScale = new Vector3(2.25f * attackRange, 2.25f * attackRange, 1);
        }

        /// <summary>
        /// Animation event raised on every client, but only the owner continues. The shot is an RPC
        /// to all clients, so letting each client fire would multiply shots.
        /// </summary>
        private void Ani_Fire_Event()
        {
            if (!photonView.isMine)
            {
                return;
            }
            Timing.RunCoroutine(_fire().CancelWith(this.gameObject));
        }

        private void setIsFireReady(bool b)
        {
            ani.SetBool("isFireReady", b);
        }

        /// <summary>
        /// Adds val and clamps to 0..100; for example 95 + 10 gives 100. Reaching 100 removes the
        /// dark overlay from the ultimate button, which InitLocalPlayerOnlyOnce leaves on at start.
        /// </summary>
        public void changeGage(int val)
        {
            EnergyBar energyBar = GameManager.GetInstance().ui.energyBar;
            gage = Mathf.Clamp(gage + val, 0, 100);
            if (energyBar)
                energyBar.valueCurrent = gage;
            if (energyBar.valueCurrent == 100)
                GameManager.GetInstance().ui.btns[3].btnDisableBlack.enabled = false;
        }

        protected void ShootProjectile(MissileType type)
        {
            // Position is packed as shorts in tenths of a unit, for example x = 12.34 becomes 123
            // and 12.3 on arrival. Values are limited to about ±3276 units. The yaw is truncated
            // to whole degrees.
            short[] position = new short[2] { (short)(shotPos.position.x * 10), (short)(shotPos.position.z * 10) };
            short angle = (short)transform.rotation.eulerAngles.y;
            int plusDamage = 0;

            if (type == MissileType.normal)
            {
                // A pending power shot is consumed here and adds no energy. The damage sent is
                // base plus half: 20 + 10 = 30.
                if (ultimateSkillDamage != 0)
                {
                    plusDamage = (int)((int)damage * 0.5f);
                    ultimateSkillDamage = 0;
                    photonView.RPC("CmdShoot", PhotonTargets.AllViaServer, position, angle, MissileType.powerShot, (int)damage + plusDamage);
                }
                else
                {
                    changeGage(10);
                    photonView.RPC("CmdShoot", PhotonTargets.AllViaServer, position, angle, MissileType.normal, (int)damage + plusDamage);
                }
            }
            if (type == MissileType.energyBall)
            {
                photonView.RPC("CmdShoot", PhotonTargets.AllViaServer, position, angle, MissileType.energyBall, (int)damage);
            }
            if (type == MissileType.laser)
            {
                photonView.RPC("CmdShoot", PhotonTargets.AllViaServer, position, angle, MissileType.laser, (int)damage);
            }
            if (type == MissileType.ironCannon)
            {
                photonView.RPC("CmdShoot", PhotonTargets.AllViaServer, position, angle, MissileType.ironCannon, (int)damage);
            }
            
        }

        /// <summary>
        /// Plays the muzzle effect and shot sound locally on each client that runs CmdShoot.
        /// </summary>
        protected void RpcOnShot()
        {
            if (shotFX != null)
            {
                if (!GetView().GetIsZombie())
                {
                    PoolManager.Spawn(shotFX[UnityEngine.Random.Range(0, 3)], shotPos.position, transform.rotation);
                }
                if (GetView().GetIsZombie())
                {
                    PoolManager.Spawn(shotFX[3], shotPos.position, transform.rotation);
                }
            }
            if (shotClip)
            {
                AudioManager.Play3D(shotClip, shotPos.position, 0.1f);
            }
            
        }

        protected void OnHealthChange(int value)
        {
            // Shows health as a percent of maxHealth: 75 of 150 becomes 50.
            healthSlider.valueCurrent = (int)((float)value / (int)maxHealth * 100.0f);
        }

        protected void OnShieldChange(int value)
        {
            shieldSlider.value = value;
        }


        /// <summary>
        /// Invoked by animation event on foot step
        /// </summary>
        public void FootStepSound()
        {
            // Random.Range with int bounds excludes the upper bound, so every index of footStep
            // can be picked.
            int index = UnityEngine.Random.Range(0, footStep.Length);
            AudioManager.Play3D(footStep[index], transform.position, 0.1f);
        }

        public void CmdRespawn()
        {
            photonView.RPC("RpcRespawn", PhotonTargets.AllViaServer);
        }

        #region functions
        /// <summary>
        /// Owner-side reset at spawn: the camera follows this player's turret again, the player is
        /// placed at the team spawn, motion and input flags are cleared, and the coroutine loops
        /// are restarted.
        /// </summary>
        public void ResetPosition()
        {
            camFollow.target = turret;
            camFollow.HideMask(false);
            transform.position = GameManager.GetInstance().GetSpawnPosition(GetView().GetTeam());
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            transform.rotation = Quaternion.identity;
            isAttackBtnPressed = false;
            isJoysticTouched = false;
            activateCoroutineGroup();
        }

        /// <summary>
        /// Starts the owner's input-driven loops under one tag and ties each to this GameObject so
        /// they stop when it is destroyed. Only Debug and Zombie modes start a target search, each
        /// with its own enemy rule.
        /// </summary>
        private void activateCoroutineGroup()
        {
            string tag = "CoroutineGroup" + photonView.viewID; // a respawn starts the group again, so the old one ends first
            Timing.KillCoroutines(tag);
            Timing.RunCoroutine(_AttackRoutine().CancelWith(gameObject), tag);
            Timing.RunCoroutine(_Hud_control().CancelWith(gameObject), tag);
            if (GetMode() == GameMode.Debug)
            {
                Timing.RunCoroutine(_GetTargetRoutine().CancelWith(gameObject), tag);
            }
            if (GetMode() == GameMode.Zombie)
            {
                Timing.RunCoroutine(_GetTargetRoutineForZombieMode().CancelWith(gameObject), tag);
            }
            Timing.RunCoroutine(_assistListControl().CancelWith(gameObject), tag);
            if (GetMode() == GameMode.Zombie)
            {
                RestartRevealerControl();
            }
        }

        // One visibility loop per tank: a start or reset ends the running one before starting it again.
        private void RestartRevealerControl()
        {
            string tag = "Revealer" + photonView.viewID;
            Timing.KillCoroutines(tag);
            Timing.RunCoroutine(_RevealerObjectVisibleControl().CancelWith(gameObject), tag);
        }

        /// <summary>
        /// Same as photonView. Most stats and state flags are reached through extension methods on
        /// it.
        /// </summary>
        public PhotonView GetView()
        {
            return photonView;
        }

        /// <summary>
        /// Puts the animator in idle and drops the held attack, so the attack and HUD loops stop
        /// acting until the button is pressed again.
        /// </summary>
        public void SetCharacterStop()
        {
            ani.SetInteger("state", 0);
            isAttackBtnPressed = false;
        }

        /// <summary>
        /// Sets the shader's _Outline width on every character renderer: 1.5 when shown, 0 when
        /// hidden.
        /// </summary>
        public void SetOutlineEnable(bool b)
        {
            if (!b)
            {
                for (int i = 0; i < characterRenderers.Length; i++)
                {
                    characterRenderers[i].material.SetFloat("_Outline", 0f);
                }
            }
            else
            {
                for (int i = 0; i < characterRenderers.Length; i++)
                {
                    characterRenderers[i].material.SetFloat("_Outline", 1.5f);
                }
            }
        }
        #endregion

        #region callback functions

        public override void OnPhotonPlayerConnected(PhotonPlayer player)
        {
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer player)
        {
            // The 0.1 s delay lets the room's player list settle before the player-count event is
            // raised.
            Invoke("PlayerDisconnectedEvent", .1f); //do not immeditately calculate index
        }

        public void PlayerDisconnectedEvent()
        {
            // Only the master client's own player raises the event, so a disconnect produces one
            // event rather than one per client.
            if (PhotonNetwork.isMasterClient && photonView.isMine)
                PlayerNumberChangedEvent();
        }

        /// <summary>
        /// Only reacts to property changes of this view's owner. The dashboard RPC goes to
        /// everyone, and the local health and shield bars are refreshed from the new values.
        /// </summary>
        public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            PhotonPlayer player = playerAndUpdatedProps[0] as PhotonPlayer;

            if (player != photonView.owner)
                return;

            photonView.RPC("RPC_UpdateDashboard", PhotonTargets.AllViaServer, player);
            OnHealthChange(player.GetHealth());
            OnShieldChange(player.GetShield());
        }

        [PunRPC]
        void SetViewFactionAndVisionRange(int _faction, float _visionRange)
        {
            // RPC wrapper that applies a new fog faction and vision range to this player's
            // revealer on each client.
            this.ChangeFactionAndRange(_faction, _visionRange);
        }

        #region PunRPC

        [PunRPC]
        void CmdResetMinimap()
        {
            // Runs the delayed minimap reset on the client that receives the RPC.
            Timing.RunCoroutine(_MinimapReset().CancelWith(gameObject));
        }

        [PunRPC]
        public void RPC_AddKillMsg(short attackerID, short _attackerTeam, short victimID, short _victimTeam)
        {
            // Index 0 is blue and index 1 is red, so team values outside 0..1 are out of range
            // here.
            string[] teamColor = new string[2] { "<color=blue>", "<color=red>" };
            string endTag = "</color>";
            string attackerName = PhotonView.Find(attackerID).GetName();
            string victimName = PhotonView.Find(victimID).GetName();

            dmKillTextScript.instance.AddKillText(teamColor[_attackerTeam] + attackerName + endTag + "  =>  " + teamColor[_victimTeam] + victimName + endTag);
        }
        [PunRPC]
        public void showKillMessage(string giverName, string receiverName)
        {
            GameManager.GetInstance().ui.showKillMessage(giverName, receiverName);
        }

        [PunRPC]
        protected void RPC_UpdateDashboard(PhotonPlayer player)
        {
            GameManager.GetInstance().ui.OnTeamDataChanged(player);
        }

        [PunRPC]
        protected void spawnSoundToOwner(byte currChar, byte currSkill)
        {
            // Always reads the human character table, whatever the zombie state.
            GDECharacterListSchemaData CharSchema = GameDataManager.instance.cData;
            var audio = CharSchema.characterList[currChar].skill[currSkill].sound;

            if (audio)
            {
                AudioManager.Play3D(audio, GetView().transform.position, 0f);
            }
        }

        /// <summary>
        /// Plays a skill's sound and effect on every client. Zombies always read entry 0 of the
        /// zombie table. The effect is parented to this player so it follows, and is rotated 90°
        /// about X to lie flat.
        /// </summary>
        [PunRPC]
        protected void RPC_Fx_Att(byte currChar, byte currSkill)
        {
            GDECharacterListSchemaData CharSchema = null;

            if (GetView().GetIsZombie())
            {
                CharSchema = GameDataManager.instance.zData;
                currChar = 0;
            }
            else
            {
                CharSchema = GameDataManager.instance.cData;
            }

            var audio = CharSchema.characterList[currChar].skill[currSkill].sound;
            var effect = CharSchema.characterList[currChar].skill[currSkill].particle;

            if (audio)
            {
                AudioManager.Play3D(audio, GetView().transform.position, 0f);
            }
            if (effect)
            {
                var myEffect = PoolManager.Spawn(effect, GetView().transform.position, Quaternion.Euler(90f,0f,0f));
                myEffect.transform.parent = transform;
            }
        }

        /// <summary>
        /// Same lookup as RPC_Fx_Att, but the effect is left where it spawned instead of following
        /// the player.
        /// </summary>
        [PunRPC]
        protected void RPC_Fx(byte currChar, byte currSkill)
        {
            GDECharacterListSchemaData CharSchema = null;

            if (GetView().GetIsZombie())
            {
                CharSchema = GameDataManager.instance.zData;
                currChar = 0;
            }
            else
            {
                CharSchema = GameDataManager.instance.cData;
            }
            var audio = CharSchema.characterList[currChar].skill[currSkill].sound;
            var effect = CharSchema.characterList[currChar].skill[currSkill].particle;

            if (audio)
            {
                AudioManager.Play3D(audio, GetView().transform.position, 0f);
            }
            if (effect)
            {
                PoolManager.Spawn(effect, GetView().transform.position, Quaternion.Euler(90f, 0f, 0f));
            }
        }

        /// <summary>
        /// Spawns the projectile locally on every client. The damage argument is overwritten from
        /// this copy's own damage stat; a power shot adds half of it, so 20 becomes 30.
        /// </summary>
        [PunRPC]
        protected void CmdShoot(short[] position, short angle, MissileType type, int damage)
        {
            // projectile damage follows this character's own loaded stats
            damage = type == MissileType.powerShot ? (int)this.damage + (int)((int)this.damage * 0.5f) : (int)this.damage;
            // Starts the bullet 60% of the way from this client's own muzzle toward the sent
            // muzzle. For example, a local x of 0 and a sent x of 10 gives 6, which blends out the
            // difference between clients.
            Vector3 bulletPosition = Vector3.Lerp(shotPos.position, new Vector3((float)position[0] / 10, shotPos.position.y, (float)position[1] / 10), 0.6f);
            Quaternion bulletRotation;
            // Each client snaps this character's yaw to the sent angle so the model faces where
            // the shot went.
            transform.rotation = Quaternion.Euler(0, angle, 0);
            bulletRotation = Quaternion.Euler(0, angle, 0);

            if (photonView.isMine)
            {
                camFollow.DoShake(ShakePattern.Sphere, 0.2f, 0.05f);
            }

            // Each type assigns owner and damage, which TakeDamage later reads. A missing
            // dmProjectileBase on a pooled prefab would throw here.
            if (type == MissileType.normal)
            {
                GameObject bulletObj;
                if (!GetView().GetIsZombie())
                {
                    bulletObj = PoolManager.Spawn(bullets[0], bulletPosition, bulletRotation);
                }
                else
                {
                    bulletObj = PoolManager.Spawn(bullets[2], bulletPosition, bulletRotation);
                }
                bulletObj.GetComponent<dmProjectileBase>().owner = this.gameObject;
                bulletObj.GetComponent<dmProjectileBase>().damage = damage;
                bulletObj.GetComponent<dmProjectileBase>().type = ProjectileType.NormalProjectile;
            }
            if (type == MissileType.powerShot)
            {
                GameObject bulletObj = PoolManager.Spawn(bullets[1], bulletPosition, bulletRotation);
                bulletObj.GetComponent<dmProjectileBase>().owner = this.gameObject;
                bulletObj.GetComponent<dmProjectileBase>().damage = damage;
                bulletObj.GetComponent<dmProjectileBase>().type = ProjectileType.NormalProjectile;
            }
            if (type == MissileType.energyBall)
            {
                GameObject bulletObj = PoolManager.Spawn(projectiles[0], bulletPosition, bulletRotation);
                bulletObj.GetComponent<dmProjectileBase>().owner = this.gameObject;
                bulletObj.GetComponent<dmProjectileBase>().damage = damage;
                bulletObj.GetComponent<dmProjectileBase>().type = ProjectileType.ContinuousDamage;
            }
            if (type == MissileType.laser)
            {
                GameObject bulletObj = PoolManager.Spawn(projectiles[1], bulletPosition, bulletRotation);
                bulletObj.GetComponent<dmProjectileBase>().owner = this.gameObject;
                bulletObj.GetComponent<dmProjectileBase>().damage = damage;
                bulletObj.GetComponent<dmProjectileBase>().type = ProjectileType.ContinuousDamage;
            }
            if (type == MissileType.ironCannon)
            {
                GameObject bulletObj = PoolManager.Spawn(projectiles[2], bulletPosition, bulletRotation);
                bulletObj.GetComponent<dmProjectileBase>().owner = this.gameObject;
                bulletObj.GetComponent<dmProjectileBase>().damage = damage;
                bulletObj.GetComponent<dmProjectileBase>().type = ProjectileType.ContinuousDamage;
            }
            RpcOnShot();
        }

        /// <summary>
        /// Clears any pending power shot and double attack so a respawned or switched character
        /// starts plain.
        /// </summary>
        private void ResetSkillValues()
        {
            ultimateSkillCount = 0;
            ultimateSkillDamage = 0;
            isDoubleAttack = false;
        }

        Sprite ConvertTexture2DToSprite(Texture2D texture)
        {
            // Pivot at bottom-left with 0.01 pixels per unit, so each texture pixel covers 100
            // world units.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0), 0.01f);
        }

        [PunRPC]
        protected virtual void RpcRespawn()
        {
            // Runs the death sequence locally on each client. Ending it is left to the owner's
            // RespawnCharacter RPC.
            Timing.RunCoroutine(_RpcRespawn().CancelWith(gameObject));
        }

        /// <summary>
        /// Marks the player dead on every client, plays the death animation and hides the shadow,
        /// collider and health bar. Character 2's mines are cleared for all clients. The explosion
        /// is tinted with the team's material color.
        /// </summary>
        IEnumerator<float> _RpcRespawn()
        {
            charState = CharacterLifeState.Dead;
            ani.SetBool("isDead", true);

            blobShadow.SetActive(false);
            GetComponent<BoxCollider>().enabled = false;
            healthSlider.gameObject.SetActive(false);
            if (GetView().GetCurrentCharacter() == 2)
                photonView.RPC("RPC_RemoveAllMineOfThisView", PhotonTargets.AllViaServer);


            if (killedBy == null)
            { // if no one killed this player
                killedBy = gameObject;
            }

            if (explosionFX)
            {
                GameObject explosion = PoolManager.Spawn(explosionFX, transform.position, transform.rotation);
                ParticleColor particleComponent = explosion.GetComponent<ParticleColor>();
                if (particleComponent)
                {
                    particleComponent.SetColor(GameManager.GetInstance().teams[GetView().GetTeam()].material.color);
                }
            }
            if (explosionClip)
            {
                AudioManager.Play3D(explosionClip, transform.position);
            }
            // Owner only: hides the controls and minimap, turns the camera toward the killer,
            // waits for the game's spawn routine, then asks all clients to respawn the character.
            if (photonView.isMine)
            { // if this is my tank

                // disable my energy bar
                GameManager.GetInstance().ui.energyBar.gameObject.SetActive(false);
                GameManager.GetInstance().ui.MinimapEnable(false);
                GameManager.GetInstance().ui.setControllerVisible(false);
                var teamIndex = GetView().GetTeam();
                
                if (GameManager.GetInstance().isFogMode)
                {
                    if (GetMode() == GameMode.Debug)
                    {
                        // In Debug fog mode, a dead player sees the other team's faction: team 0
                        // sees 1 and team 1 sees 0.
                        GameManager.GetInstance().ChangeShowFaction(teamIndex == 0 ? 1 : 0);
                    }

                    if (GetMode() == GameMode.Zombie)
                    {
                        int faction = !GetView().GetIsZombie() ? 0 : 1;
                        GameManager.GetInstance().ChangeShowFaction(teamIndex == 0 ? 0 : 1);
                    }
                }
                
                range_mark.SetActive(false);
                camFollow.target = killedBy.transform;
                camFollow.HideMask(true);
                GameManager.GetInstance().DisplayDeath(false);

                // Blocks this coroutine until GameManager's spawn routine finishes, so the respawn
                // RPC goes out only after that wait.
                yield return Timing.WaitUntilDone(Timing.RunCoroutine(GameManager.GetInstance().SpawnRoutine()));
                photonView.RPC("RespawnCharacter", PhotonTargets.All);
            }
        }

        /// <summary>
        /// Reloads stats on every client, then, for the owner, restores the controls, the fog
        /// faction of the player's own side and the spawn position. The alive state and the
        /// collider come back last.
        /// </summary>
        [PunRPC]
        public void RespawnCharacter()
        {
            ResetCharValues();
            if (photonView.isMine)
            {
                GameManager.GetInstance().ui.setControllerVisible(true);
                GameManager.GetInstance().ui.MinimapEnable(true);
                var teamIndex = GetView().GetTeam();

                if (GameManager.GetInstance().isFogMode)
                {
                    if (GetMode() == GameMode.Debug)
                    {
                        GameManager.GetInstance().ChangeShowFaction(teamIndex);
                    }

                    if (GetMode() == GameMode.Zombie)
                    {
                        int faction = !GetView().GetIsZombie() ? 0 : 1;
                        // Humans reveal faction 0 and zombies faction 1, matching the faction that
                        // ResetCharValues sends.
                        GameManager.GetInstance().ChangeShowFaction(faction);
                    }
                }
                ResetPosition();
            }
            charState = CharacterLifeState.Alived;
            ani.SetBool("isDead", false);

            blobShadow.SetActive(true);
            GetComponent<BoxCollider>().enabled = true;
            healthSlider.gameObject.SetActive(true);
        }
        #endregion

        public GameMode GetMode()
        {
            // The room stores the mode as a number, which is cast straight to GameMode.
            return (GameMode)PhotonNetwork.room.GetMode();
        }


        public void InitRevealer()
        {
            // Built from the current VisionRange, Faction and UpVision, then registered. Awake
            // calls this only in zombie mode, so in other modes _Revealer stays null.
            _Revealer = new Revealer(VisionRange, Faction, UpVision, gameObject);
            FogOfWar.RegisterRevealer(_Revealer);
        }

        void OnDestroy()
        {
            if (_Revealer != null)
                FogOfWar.UnRegisterRevealer(_Revealer);
        }

        void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position + Vector3.up, "Revealer.png");
        }

        public void ChangeFaction(int _Faction)
        {
            this.Faction = _Faction;
            // Unregisters before editing and registers again after, so the fog system never holds
            // the revealer in the middle of a change.
            FogOfWar.UnRegisterRevealer(_Revealer);
            _Revealer.Faction = _Faction;
            FogOfWar.RegisterRevealer(_Revealer);
        }

        public void ChangeFactionAndRange(int _faction, float _visionRange)
        {
            this.Faction = _faction;
            this.VisionRange = _visionRange;
            FogOfWar.UnRegisterRevealer(_Revealer);
            _Revealer.Faction = _faction;
            _Revealer.VisionRange = _visionRange;
            FogOfWar.RegisterRevealer(_Revealer);
        }

        public void ChangeRange(float range)
        {
            VisionRange = range;
            FogOfWar.UnRegisterRevealer(_Revealer);
            _Revealer.VisionRange = range;
            FogOfWar.RegisterRevealer(_Revealer);
        }

        /// <summary>
        /// Zombie-mode loop, run every 0.1 s. An object of another faction reappears as soon as its
        /// position is revealed to the shown faction, but hides only after staying unrevealed for
        /// TurnOffDelay. For example, with a delay of 0.5, unrevealed at 3.0 means hidden on the
        /// first tick at or after 3.5. Objects of the shown faction are always visible.
        /// </summary>
        IEnumerator<float> _RevealerObjectVisibleControl()
        {
            while (true)
            {
                yield return Timing.WaitForSeconds(0.1f);
                if (Hide && Time.time >= StartTime + TurnOffDelay)
                    HideObject.SetActive(false);

                _Revealer.VisionRange = VisionRange;

                if (this.Faction != FogOfWar.RevealFaction)
                {
                    if (FogOfWar.IsPositionRevealedByFaction(this.transform.position, FogOfWar.RevealFaction))
                    {
                        if (Hide)
                            Hide = false;
                        HideObject.SetActive(true);
                    }
                    else if (!Hide)
                    {
                        // The timer starts only on the first unrevealed tick, because Hide stays
                        // true until the position is seen again.
                        StartTime = Time.time;
                        Hide = true;
                    }
                }
                else
                {
                    if (!HideObject.activeInHierarchy)
                        HideObject.SetActive(true);
                }
            }
        }
        #endregion
        #region Skills

        private void Skill_speed()
        {
            Timing.RunCoroutine(_Skill_speed());
        }

        /// <summary>
        /// For the skill's duration, movement runs at 1.7× and the animation at double speed. Both
        /// are then restored to 1.
        /// </summary>
        IEnumerator<float> _Skill_speed()
        {
            int skillNum = 1;
            this.SpawnFxToThisView(skillNum);
            ani.SetFloat("Speed", 2.0f);
            extraMoveSpeed = 1.7f;
            yield return Timing.WaitForSeconds(skillData[skillNum].skillDuration);
            extraMoveSpeed = 1.0f;
            ani.SetFloat("Speed", 1.0f);
        }

        private void Skill_shield()
        {
            Timing.RunCoroutine(_Skill_shield());
        }

        /// <summary>
        /// Roots the character for 0.1 s, then network-instantiates a shield 1 unit up and 1.5
        /// ahead. It passes the shield its lifetime and team. The activation RPC is buffered so
        /// players who join later also activate it.
        /// </summary>
        IEnumerator<float> _Skill_shield()
        {
            int skillNum = 2;
            isMovable = false;
            yield return Timing.WaitForSeconds(.1f);
            SpawnFxToThisView(skillNum);
            GameObject shield = PhotonNetwork.Instantiate("Prefabs/Shield_Instantiate", transform.position + Vector3.up * 1f + transform.forward * 1.5f, transform.rotation, 0);
            shield.GetComponent<ShieldScript>().despawnDelay = skillData[skillNum].skillDuration;
            shield.GetComponent<ShieldScript>().ownerTeam = GetView().GetTeam();
            shield.GetPhotonView().RPC("RPC_Activate", PhotonTargets.AllBufferedViaServer, GetView().GetTeam());
            isMovable = true;
        }
        private void Skill_energyBall()
        {
            Timing.RunCoroutine(_Skill_energyBall());
        }

        /// <summary>
        /// Roots the character through a 0.6 s wind-up, fires the energy ball, and stays rooted
        /// another 0.9 s, so the character cannot move for about 1.5 s.
        /// </summary>
        IEnumerator<float> _Skill_energyBall()
        {
            int skillNum = 3;
            isMovable = false;
            ani.SetBool("isUltimateAttack", true);
            yield return Timing.WaitForSeconds(.6f);
            SpawnAttatchedFxToThisView(skillNum);
            ShootProjectile(MissileType.energyBall);
            ani.SetBool("isUltimateAttack", false);
            yield return Timing.WaitForSeconds(.9f);
            isMovable = true;

            yield return 0.0f;
        }
        #endregion
        private void Skill_extraAttack()
        {
            Timing.RunCoroutine(_Skill_extraAttack());
        }

        /// <summary>
        /// Makes the normal attack ready at once by moving its cooldown end to now.
        /// </summary>
        IEnumerator<float> _Skill_extraAttack()
        {
            int skillNum = 1;
            SpawnAttatchedFxToThisView(skillNum);
            skillData[0].nextFire = Time.time;
            yield return 0.0f;
        }
        private void Skill_doubleAttack()
        {
            Timing.RunCoroutine(_Skill_doubleAttack());
        }

        /// <summary>
        /// Doubles each normal attack volley for skill slot 2's duration.
        /// </summary>
        IEnumerator<float> _Skill_doubleAttack()
        {
            int skillNum = 2;
            SpawnAttatchedFxToThisView(skillNum);
            isDoubleAttack = true;
            yield return Timing.WaitForSeconds(skillData[2].skillDuration);
            isDoubleAttack = false;
        }
        private void Skill_flashLaser()
        {
            Timing.RunCoroutine(_Skill_flashLaser());
        }

        /// <summary>
        /// Same 0.6 s wind-up and 0.9 s recovery as the energy ball, firing the laser projectile.
        /// </summary>
        IEnumerator<float> _Skill_flashLaser()
        {
            int skillNum = 3;
            isMovable = false;
            ani.SetBool("isUltimateAttack", true);
            yield return Timing.WaitForSeconds(.6f);
            SpawnAttatchedFxToThisView(skillNum);
            ShootProjectile(MissileType.laser);
            ani.SetBool("isUltimateAttack", false);
            yield return Timing.WaitForSeconds(.9f);
            isMovable = true;

            yield return 0.0f;
        }
        #region Engine_3
        private void Skill_mine()
        {
            Timing.RunCoroutine(_Skill_mine());
        }

        /// <summary>
        /// Roots the character for 1 s while the mine animation plays, then places a networked mine
        /// at its feet, lying flat. The activation RPC is buffered and passes this view's ID, which
        /// is how RPC_RemoveAllMineOfThisView finds its mines later.
        /// </summary>
        IEnumerator<float> _Skill_mine()
        {
            int skillNum = 1;
            SpawnFxToThisView(skillNum);
            isMovable = false;
            ani.SetBool("mine", true);
            yield return Timing.WaitForSeconds(1f);

            GameObject mine = PhotonNetwork.Instantiate("Prefabs/Mine_Instantiate", transform.position, Quaternion.Euler(90f, 0f, 0f), 0);
            dmProjectileMine minescript = mine.GetComponent<dmProjectileMine>();
            minescript.gameObject.GetPhotonView().RPC("RPC_Activate", PhotonTargets.AllBufferedViaServer, this.GetView().viewID, 30, 60f);
            ani.SetBool("mine", false);
            isMovable = true;
        }
        #endregion

        private void Skill_powerShot()
        {
            Timing.RunCoroutine(_Skill_powerShot());
        }

        /// <summary>
        /// Arms the next normal shot as a power shot. ShootProjectile consumes it.
        /// </summary>
        IEnumerator<float> _Skill_powerShot()
        {
            int skillNum = 2;
            SpawnAttatchedFxToThisView(skillNum);
            ultimateSkillDamage = 5;
            yield return 0.0f;
        }
        private void Skill_laserCannon()
        {
            Timing.RunCoroutine(_Skill_laserCannon());
        }

        /// <summary>
        /// Same wind-up and root timing as the other ultimates, firing the iron cannon projectile.
        /// </summary>
        IEnumerator<float> _Skill_laserCannon()
        {
            int skillNum = 3;
            isMovable = false;
            ani.SetBool("isUltimateAttack", true);
            yield return Timing.WaitForSeconds(.6f);
            SpawnAttatchedFxToThisView(skillNum);
            ShootProjectile(MissileType.ironCannon);
            ani.SetBool("isUltimateAttack", false);
            yield return Timing.WaitForSeconds(.9f);
            isMovable = true;

            yield return 0.0f;
        }

        private void SpawnAttatchedFxToThisView(int skillNum)
        {
            // Character and skill indexes are sent as bytes, so values must stay within 0..255.
            photonView.RPC("RPC_Fx_Att", PhotonTargets.AllViaServer, (byte)GetView().GetCurrentCharacter(), (byte)skillNum);
        }

        private void SpawnFxToThisView(int skillNum)
        {
            photonView.RPC("RPC_Fx", PhotonTargets.AllViaServer, (byte)GetView().GetCurrentCharacter(), (byte)skillNum);
        }

        /// <summary>
        /// Runs on every copy of the player. Shared setup comes first because ResetCharValues reads
        /// skillData. Only the owner registers as the local player, wires input and announces
        /// itself. In zombie mode it also reveals its own team's faction.
        /// </summary>
        private void Awake()
        {
            debugStrings = new string[10];

            InitAllMyViewsOnlyOnce();
            if (photonView.isMine)
            { // if this is my own tank
                GameManager.GetInstance().localPlayer = this;
                InitLocalPlayerOnlyOnce();
                PlayerNumberChangedEvent();
                if(GetMode() == GameMode.Zombie)
                    GameManager.GetInstance().ChangeShowFaction(GetView().GetTeam());
            }

            ResetCharValues();
        }

        public void PlayerNumberChangedEvent()
        {
            NetworkManagerCustom.GetInstance().PerformPhotonRaiseEvent(RaiseEventCode.PlayerEnterOrExitEvent);
        }

        /// <summary>
        /// Physics steps 1–4 only count. On the fifth the counter resets and the debug panel is
        /// shown and filled, or hidden when the debug label is turned off.
        /// </summary>
        private void FixedUpdate()
        {
            frame++;
            if (frame < updateFrame)
                return;
            frame = 0;
            if (GameManager.GetInstance() == null)
                return;
            if (GameManager.GetInstance().isShowDebugLabel)
            {
                if (!DebugLabel.transform.parent.gameObject.activeInHierarchy)
                    DebugLabel.transform.parent.gameObject.SetActive(true);
                int index = 0;
                // Exactly ten lines are written, matching the ten slots allocated in Awake.
                debugStrings[index++] = "Team: " + GetView().GetTeam();
                debugStrings[index++] = "damage: " + damage;
                debugStrings[index++] = "attackRange: " + attackRange;
                debugStrings[index++] = "isMoving: " + isMoving;
                debugStrings[index++] = "skillFuncName: " + skillData[1].skillFuncName;
                debugStrings[index++] = "audio_skill: " + skillData[1].audio_skill;
                debugStrings[index++] = "room isOpen: " + PhotonNetwork.room.IsOpen;
                debugStrings[index++] = "hasstarted: " + NetworkManagerCustom.GetInstance().GetHasStarted();
                debugStrings[index++] = "conditionReady: " + NetworkManagerCustom.GetInstance().GetIsStartConditionReady();
                debugStrings[index++] = "viewID: " + photonView.viewID;
                DebugLabel.text = string.Empty;
                foreach (string str in debugStrings)
                {
                    DebugLabel.text += str + "\n";
                }
            }
            if (!GameManager.GetInstance().isShowDebugLabel && DebugLabel.transform.parent.gameObject.activeInHierarchy)
                DebugLabel.transform.parent.gameObject.SetActive(false);
        }

        #region Zombie Game Methods

        /// <summary>
        /// Turns whichever player is local on the receiving client into a zombie, not necessarily
        /// the player this RPC was sent to.
        /// </summary>
        [PunRPC]
        public void RPC_ResetZombieMode()
        {
            if (!GameManager.GetInstance().localPlayer)
                return;

            GameManager.GetInstance().localPlayer.GetView().SetIsZombie(true);
        }

        /// <summary>
        /// Loads zombie entry 0 from the zombie table. Only skill slot 1 (dash) is filled, because
        /// skillCount is forced to 2. On the owner, the buttons for slots 2 and 3 are disabled. The
        /// model is updated with weapon 0.
        /// </summary>
        private void LoadCurrZombieValues()
        {
            int characterIndex = 0;

            GDECharacterListSchemaData characterSchema = GameDataManager.instance.zData;
            int skillCount = characterSchema.characterList[characterIndex].skill.Count;
            skillCount = 2; //Zombies have only 2 skills-Attack and Dash
            skillData[0].cooltime = characterSchema.characterList[characterIndex].firerate;
            
            for (int i = 1; i < skillCount; i++)
            {
                skillData[i].cooltime = characterSchema.characterList[characterIndex].skill[i].cooltime;
                skillData[i].skillDuration = characterSchema.characterList[characterIndex].skill[i].duration;
                skillData[i].skillFuncName = characterSchema.characterList[characterIndex].skill[i].funcName;
                skillData[i].audio_skill = characterSchema.characterList[characterIndex].skill[i].sound;
                skillData[i].particle_skill = characterSchema.characterList[characterIndex].skill[i].particle;
                skillData[i].isTurnOn = true;
            }
            //characterSchema.characterList[characterIndex].skill[2] is air-jump, so player should not play air-jump in Zombie             

            damage = characterSchema.characterList[characterIndex].damage;
            moveSpeed = characterSchema.characterList[characterIndex].moveSpeed;
            extraMoveSpeed = 1.0f;
            maxHealth = characterSchema.characterList[characterIndex].maxHealth;
            attackRange = characterSchema.characterList[characterIndex].attackRange;
            visionRange = characterSchema.characterList[characterIndex].visionRange;

            shotPos.localPosition = characterSchema.characterList[characterIndex].shotPos;
            shotClip = characterSchema.characterList[characterIndex].skill[0].sound;

            if (photonView.isMine)
            {
                SetRangeMarkSizeWithAttackRange();
                for (int i = 1; i < skillCount; i++)
                {
                    GameManager.GetInstance().ui.btns[i].btn.normalSprite = ConvertTexture2DToSprite(characterSchema.characterList[characterIndex].skill[i].buttonIcon[0]);
                    GameManager.GetInstance().ui.btns[i].btn.pressedSprite = ConvertTexture2DToSprite(characterSchema.characterList[characterIndex].skill[i].buttonIcon[1]);
                    GameManager.GetInstance().ui.btns[i].btn.gameObject.SetActive(false);
                    if (skillData[i].isTurnOn)
                    {
                        GameManager.GetInstance().ui.btns[i].btn.gameObject.SetActive(true);
                    }
                }
                //[0]normal, [1]dash, [2]q, [3]e
                GameManager.GetInstance().ui.btns[2].Enabled(false);
                GameManager.GetInstance().ui.btns[3].Enabled(false);
            }

            characterManager.UpdateCharacter(characterIndex, 0, GetView().GetIsZombie());         
        }

        #endregion

        /// <summary>
        /// Zombies take the zombie path instead. Otherwise this loads the selected character's base
        /// stats and skill data. It then picks the equipped rifle, pistol or sniper (weaponType 1,
        /// 2 or 3) and scales fire rate, damage, health, speed and range by the weapon's percentage
        /// bonuses. Each skill whose name matches a bonus entry also gets its cooldown and duration
        /// scaled.
        /// </summary>
        private void LoadCurrCharacterValues()
        {
            if (GetView().GetIsZombie())
            {
                //final checking relates to Zombie Character
                LoadCurrZombieValues();
                return;
            }
            //loading info_player selected character info_player to use under here            
            var buttonArray_num = GameManager.GetInstance().ui.btns.Length;
            var charIndex = GetView().GetCurrentCharacter();
            int weaponType = 0;

            GDECharacterListSchemaData characterSchema = GameDataManager.instance.cData;
            skillData[0].cooltime = characterSchema.characterList[charIndex].firerate;
            for (int i = 1; i < buttonArray_num; i++)
            {
                skillData[i].cooltime = characterSchema.characterList[charIndex].skill[i].cooltime;
                skillData[i].skillDuration = characterSchema.characterList[charIndex].skill[i].duration;
                skillData[i].skillFuncName = characterSchema.characterList[charIndex].skill[i].funcName;
                skillData[i].audio_skill = characterSchema.characterList[charIndex].skill[i].sound;
                skillData[i].particle_skill = characterSchema.characterList[charIndex].skill[i].particle;
                skillData[i].isTurnOn = true;
            }

            damage = characterSchema.characterList[charIndex].damage;
            moveSpeed = characterSchema.characterList[charIndex].moveSpeed;
            extraMoveSpeed = 1.0f;
            maxHealth = characterSchema.characterList[charIndex].maxHealth;
            attackRange = characterSchema.characterList[charIndex].attackRange;
            visionRange = characterSchema.characterList[charIndex].visionRange;

            //!bullet position, sound setting
            shotPos.localPosition = characterSchema.characterList[charIndex].shotPos;
            shotClip = characterSchema.characterList[charIndex].skill[0].sound;
            weaponType = characterManager.characters[charIndex].kindOfWeapon;
            int weaponNum = 0;
            GDEWeaponRootData w = GameDataManager.instance.wData;
            GDEWeaponData currW = null;
            if (weaponType == 1)
            {
                weaponNum = GetView().GetCurrentRifle();
                currW = w.rifle[weaponNum];
            }
            if (weaponType == 2)
            {
                weaponNum = GetView().GetCurrentPistol();
                currW = w.pistol[weaponNum];
            }
            if (weaponType == 3)
            {
                weaponNum = GetView().GetCurrentSniper();
                currW = w.sniper[weaponNum];
            }
            // Fire rate is stored as the attack cooldown, so a plusFirerate of -20 turns 0.5 s
            // into 0.4 s.
            skillData[0].cooltime = GetRateValue(skillData[0].cooltime, currW.plusFirerate);
            damage = (int)GetRateValue(damage, currW.plusDamage);
            maxHealth = (int)GetRateValue(maxHealth, currW.plusHealth);
            moveSpeed = GetRateValue(moveSpeed, currW.plusMovingSpeed);
            attackRange = GetRateValue(attackRange, currW.plusAttackRange);
            for (int i = 1; i < buttonArray_num; i++)
            {
                for (int j = 0; j < currW.plusSkills.Count; j++)
                {
                    // The first bonus entry with a matching name is applied and the search stops,
                    // so duplicate names after it are ignored.
                    if (characterSchema.characterList[charIndex].skill[i].name == currW.plusSkills[j].name)
                    {
                        skillData[i].cooltime = GetRateValue(skillData[i].cooltime, currW.plusSkillCooltimes[j]);
                        skillData[i].skillDuration = GetRateValue(skillData[i].skillDuration, currW.plusSkillDurations[j]);
                        break;
                    }
                }
            }

            if (photonView.isMine)
            {
                SetRangeMarkSizeWithAttackRange();
                for (int i = 1; i < GameManager.GetInstance().ui.btns.Length; i++)
                {
                    GameManager.GetInstance().ui.btns[i].btn.normalSprite = ConvertTexture2DToSprite(characterSchema.characterList[charIndex].skill[i].buttonIcon[0]);
                    GameManager.GetInstance().ui.btns[i].btn.pressedSprite = ConvertTexture2DToSprite(characterSchema.characterList[charIndex].skill[i].buttonIcon[1]);
                    // Each button is hidden and then shown only if its skill is switched on, so a
                    // reload leaves the buttons matching the current skill data.
                    GameManager.GetInstance().ui.btns[i].btn.gameObject.SetActive(false);
                    if (skillData[i].isTurnOn)
                    {
                        GameManager.GetInstance().ui.btns[i].btn.gameObject.SetActive(true);
                    }
                    //[0]normal, [1]dash, [2]q, [3]e
                    GameManager.GetInstance().ui.btns[2].Enabled(true);
                    // The ultimate button starts disabled here. Separately, changeGage clears its
                    // dark overlay once the gage reaches 100.
                    GameManager.GetInstance().ui.btns[3].Enabled(false);
                }
            }

            characterManager.UpdateCharacter(charIndex, weaponNum, GetView().GetIsZombie());
        }

        public void Debug_ChangeThisPlayerToZombie(bool b)
        {
            GetView().SetIsZombie(b);
            ChangeThisPlayerToZombie(b);
        }

        //!player info_player and view reset Function. Complex.
        public void ChangeThisPlayerToZombie(bool b)
        {
            GetView().SetIsZombie(b);
            photonView.RPC("RPC_ResetCharValues", PhotonTargets.AllViaServer);
            photonView.RPC("CmdResetMinimap", PhotonTargets.AllViaServer);
            PlayerNumberChangedEvent();

            //If player turned to zombie. All mines should detroyed and disappear
            photonView.RPC("RPC_RemoveAllMineOfThisView", PhotonTargets.AllViaServer);
            if (GameManager.GetInstance().CheckIsZombieRoundOver()) {
                Debug.Log("좀비 라운드 종료 조건 true");
                NetworkManagerCustom.GetInstance().cmdZombieRoundOver(true);
            }
        }

        /// <summary>
        /// Returns this player to human on the receiving client and reloads its stats. Only the
        /// owner also moves back to spawn.
        /// </summary>
        [PunRPC]
        public void RPC_ZombieModeReset()
        {
            GetView().SetIsZombie(false);
            ResetCharValues();
            if (photonView.isMine)
            {
                ResetPosition();
            }
        }

        [PunRPC]
        public void RPC_ResetCharValues()
        {
            this.ResetCharValues();
        }

        /// <summary>
        /// Applies a percentage bonus: 120 with plusRate 25 gives 120 * 125 / 100 = 150. A plusRate
        /// of -100 gives 0.
        /// </summary>
        float GetRateValue(float value, int plusRate)
        {
            int rate = 100 + plusRate;
            return value * rate / 100f;
        }

        /// <summary>
        /// Reloads stats and clears skill flags on every copy. In zombie mode it restarts the
        /// visibility loop. The owner then sets health to the new maxHealth, which is why loading
        /// must come first, resets the gage bar and resizes the minimap to visionRange.
        /// </summary>
        public void ResetCharValues()
        {
            //checking for Zombie
            LoadCurrCharacterValues();
            ResetSkillValues();
            if (GetMode() == GameMode.Zombie)
            {
                RestartRevealerControl();
            }

            if (photonView.isMine)
            {
                GetView().SetHealth(maxHealth);
                this.changeGage(0);
                dmMinimapScript.instance.SetMinimapProperties(transform, visionRange);

                if (GetMode() == GameMode.Zombie)
                {
                    // Every client's revealer gets faction 0 for a human or 1 for a zombie, with
                    // attackRange as the vision radius.
                    photonView.RPC("SetViewFactionAndVisionRange", PhotonTargets.All, !GetView().GetIsZombie() ? 0 : 1, (float)attackRange);
                    int faction = !GetView().GetIsZombie() ? 0 : 1;
                    GameManager.GetInstance().ChangeShowFaction(faction);
                }
            }

            // Refreshes the local health bar from the view, which holds the reset value only once
            // the owner's SetHealth has been applied.
            OnHealthChange(GetView().GetHealth());
        }

        [PunRPC]
        private void RPC_RemoveAllMineOfThisView()
        {
            // Scans all mines in the scene and destroys those owned by this player.
            foreach (dmProjectileMine mine in FindObjectsOfType(typeof(dmProjectileMine)))
            {
                if (mine.owner == this.gameObject)
                {
                    mine.DestroyMine();
                }
            }
        }


        /// <summary>
        /// Owner-only setup. It readies every skill, clears the dark overlay on all buttons except
        /// the ultimate, and creates the range mark at (300, 300, 300), out of view until the HUD
        /// loop moves it. It also wires input, starts the loops, attaches the camera and marks the
        /// view as instantiated.
        /// </summary>
        private void InitLocalPlayerOnlyOnce()
        {
            var btnLength = GameManager.GetInstance().ui.btns.Length;
            for (int i = 0; i< btnLength; i++)
            {
                skillData[i].nextFire = Time.time;
                GameManager.GetInstance().ui.btns[i].cooltime_slider.value = 0f;
                if(i!=3) //except e_btn
                GameManager.GetInstance().ui.btns[i].btnDisableBlack.enabled = false;
            }
            range_mark = Instantiate(Resources.Load("Prefabs/RangeMark"), new Vector3(300.0f, 300.0f, 300.0f), Quaternion.Euler(90, 0, 0)) as GameObject;
            GameManager.GetInstance().ui.energyBar.gameObject.SetActive(false);
            SetControlListener();
            activateCoroutineGroup();
            rb = GetComponent<Rigidbody>();
            camFollow = Camera.main.GetComponent<FollowTarget>();
            camFollow.target = this.turret;
            GameManager.GetInstance().ui.MinimapEnable(true);
            GetView().SetHasInstantiate(true);
        }

        /// <summary>
        /// Runs on every copy of the player. It allocates one SkillData per UI button, creates the
        /// revealer in zombie mode, caches the animator and shows the player's name.
        /// </summary>
        private void InitAllMyViewsOnlyOnce()
        {
            int size = GameManager.GetInstance().ui.btns.Length;
            skillData = new SkillData[size];
            for (int i = 0; i < skillData.Length; i++)
            {
                skillData[i] = new SkillData();
            }

            if (GetMode() == GameMode.Zombie)
            {
                InitRevealer();
            }

            ani = transform.GetComponent<Animator>();

            blobShadow.SetActive(true);
            label.text = GetView().GetName();
        }

        public void TestKillMessage(int attackerID, int victimID)
        {
            Debug.Log(attackerID+", "+victimID);
            Debug.Log(PhotonView.Find(attackerID).GetName());
            // Sends the same kill message RPC_AddKillMsg shows, looking up each view's team for
            // its color.
            photonView.RPC("RPC_AddKillMsg", PhotonTargets.AllViaServer, (short)attackerID, (short)PhotonView.Find(attackerID).GetTeam(), (short)victimID, (short)PhotonView.Find(victimID).GetTeam());
        }
    }
}
