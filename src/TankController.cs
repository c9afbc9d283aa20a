/*
 * Runs one player tank in single-player or over Photon: the owning client reads joysticks and
 * touches to move the body, aim the cannon and fire, and remote copies glide toward streamed
 * positions and turn to streamed directions. Start finds scene objects, applies owned shop
 * upgrades and then skills to the tank's stats, and publishes its health. AddDamage lowers health
 * and publishes it; at zero, single-player ends the game, while multiplayer runs OnDeath for
 * scoring and timed respawn, plus an explosion RPC. Health, death state and frag and death counts
 * travel in Photon player custom properties. isAlive gates control and physics; IsDead drives
 * shadow and overhead-bar visibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Ownership checks use both photonView, from the Photon.MonoBehaviour base, and the NetworkView
/// property defined below.
/// </summary>
public class TankController : Photon.MonoBehaviour
{
    public Transform body;
    public Cannon cannon;
    public GameObject explosionPrefab;
    public GameObject RespawnSfx;

    public HealthBar MultiplayerHealthBar;
    /// <summary>
    /// CheckUpgrades matches this ID against each upgrade's required tanks and checks ownership
    /// under the key "_" + TankID; an empty string skips all upgrades.
    /// </summary>
    public string TankID;
    /// <summary>
    /// Integer copy of "Player.Health", refreshed in OnPhotonSerializeView and UpdateNetworkHealth;
    /// fractions are truncated, so 2.7 shows as 2.
    /// </summary>
    public int multiplayerDisplayHealth;
    public Joystick leftJoystick;
    public Joystick rightJoystick;

    private DrawTankShadow TankShadow;

    PhotonView _networkView;

    Gameplay _gameplay;

    /// <summary>
    /// Current health is a float because incoming damage is scaled by damageOnArmorFactor; respawn
    /// and RepairTank restore it toward livesMax.
    /// </summary>
    public float lifes = 3;
    public float livesMax = 3;
    /// <summary>
    /// AddDamage multiplies each hit by this; the armor skill subtracts its percentage, so a skill
    /// value of 0.2 gives 1 - 0.2 = 0.8, and a power-1 hit removes 0.8 health.
    /// </summary>
    public float damageOnArmorFactor = 1; // уменьшения урона при попадании по броне (да, 1 значит маленький урон, 999 большой урон)

    /// <summary>
    /// Starts at 1; the critical-damage skill adds to it and LoadSkills copies the result to
    /// cannon.CriticalFactor.
    /// </summary>
    public float criticalDamageFactor = 1;
    public float vampireFactor = 1;


    /// <summary>
    /// FixedUpdate multiplies this by Time.deltaTime to set velocity, so with a 0.02 s fixed step,
    /// 200 gives 4 units per second for each unit of joystick offset.
    /// </summary>
    public float tankMoveSpeed = 200;
    public float bodyRotationSpeed = 10;
    public float cannonRotationSpeed = 15;

    /// <summary>
    /// The owner sets both directions from input, and OnPhotonSerializeView sends them so remote
    /// copies rotate the same way.
    /// </summary>
    Vector3 bodyDirection = Vector3.zero;
    Vector3 cannonDirection = Vector3.zero;

    /// <summary>
    /// False from Explode until RepawnRPC; it blocks input and firing, zeroes velocity, and stops
    /// Explode from running twice.
    /// </summary>
    bool isAlive = true;

    /// <summary>
    /// Multiplayer death flag: OnDeath sets it true, and ShowRenderState clears it one second after
    /// revival; remote copies take it from "Player.State".
    /// </summary>
    bool _isDead;

    /// <summary>
    /// The setter calls OnDeathStateChange even when the value is unchanged, so assign through this
    /// property, not the field, to keep the shadow and overhead bar in step.
    /// </summary>
    bool IsDead
    {
        get { return _isDead; }
        set
        {
            _isDead = value;
            OnDeathStateChange();
        }
    }

    LifeBar lifeBar;
    AdsBehaviour _ads;

    public ObscuredInt Price = 0;


    CameraFollow _cameraFollow;
    Multiplayer _multiplayer;
    Spawn _spawn;

    bl_HUDText _hUDRoot;


    /// <summary>
    /// Looks up the PhotonView once and caches it.
    /// </summary>
    public PhotonView NetworkView
    {
        get
        {
            if (_networkView == null)
            {
                _networkView = GetComponent<PhotonView>();
            }

            return _networkView;
        }

    }

    /// <summary>
    /// A null result is not cached, so each access searches the scene again until a Gameplay
    /// exists.
    /// </summary>
    private Gameplay Gameplay
    {
        get
        {
            if (_gameplay == null) // init if need;
            {
                _gameplay = FindObjectOfType<Gameplay>();
            }

            return _gameplay;
        }
    }

    /// <summary>
    /// In multiplayer this reads PhotonNetwork.player, the local player's properties, truncated to
    /// int; otherwise it returns the float field.
    /// </summary>
    public float Lifes
    {
        get
        {
            if (_multiplayer != null)
            {
                return GetMultiplayerLifes();
            }

            return lifes;
        }
    }

    public bool AutoAim;
    public LayerMask AutoAimLayerMask;
    /// <summary>
    /// Read once in Start from the "control_type" pref: 1 aims by touching the screen, and 2 aims
    /// with the right joystick and fires automatically.
    /// </summary>
    int _controlType;
    public bool BlockedControl; // lock player controll

    PlayerHealthbar _healthBar;

    /// <summary>
    /// Upgrades run before LoadSkills, so the speed skill's percentage applies to the already
    /// upgraded speed. UpdateHealthbar runs last, so it publishes health after HEALTH upgrades have
    /// raised it.
    /// </summary>
    void Start()
    {
        TankShadow = GetComponent<DrawTankShadow>();
        _multiplayer = FindObjectOfType<Multiplayer>();

        _healthBar = FindObjectOfType<PlayerHealthbar>();
        _ads = FindObjectOfType<AdsBehaviour>();
        _spawn = FindObjectOfType<Spawn>();
        _hUDRoot = GameObject.FindObjectOfType<bl_HUDText>();


        // Camera and joystick binding happens only for the tank this client controls:
        // single-player, or the owner in multiplayer.
        if (_multiplayer == null || photonView.isMine)
        {
            _cameraFollow = FindObjectOfType<CameraFollow>();

            if (leftJoystick == null)
            {
                GameObject j = GameObject.Find("JoystickLeft");

                if (j != null)
                {
                    leftJoystick = j.GetComponent<Joystick>();
                }
            }


            if (rightJoystick == null)
            {
                GameObject j = GameObject.Find("JoystickRight");

                if (j != null)
                {
                    rightJoystick = j.GetComponent<Joystick>();
                }
            }

            if (_cameraFollow != null)
            {
                _cameraFollow.target = transform;
            }
        }

        // Remote copies lose their Rigidbody, because Update lerps their position from network
        // data, and their whole hierarchy moves to the "Enemy" layer.
        if (_multiplayer != null && !photonView.isMine)
        {
            Destroy(GetComponent<Rigidbody>());
            RecurseChangeLayer(transform);
        }

        // The owner seeds missing frag and death counts before its first spawn placement.
        if (_multiplayer != null && photonView.isMine)
        {
            ClearMultiplayerStatistics();
            RespawnLocally();
        }

        lifeBar = FindObjectOfType<LifeBar>();
        if (cannon != null)
        {
            cannon.mainTank = this;
        }


        // load & apply upgrades
        CheckUpgrades();

        // do all wrk be4 this
        LoadSkills();

        // Defaults to 1 when the pref was never saved.
        _controlType = PlayerPrefs.GetInt("control_type", 1);
        AutoAim = _controlType == 2;

        if (AutoAim)
        {
            // Checks every 0.25 s, starting after 0.25 s; OnDestroy cancels it.
            InvokeRepeating("AutoAimCheck", 0.25f, 0.25f);
        }

        // Touch-aim mode hides the right joystick.
        if (_controlType == 1 && rightJoystick != null)
        {
            rightJoystick.gameObject.SetActive(false);
        }


        UpdateHealthbar();


        if (MultiplayerHealthBar != null)
        {
            // The floating bar shows only over other players' tanks in multiplayer; the local tank
            // uses the screen PlayerHealthbar instead.
            MultiplayerHealthBar.gameObject.SetActive(_multiplayer != null && !NetworkView.isMine);

            if (_multiplayer != null)
            {
                MultiplayerHealthBar.SetPlayerName(NetworkView.owner.name);
            }
        }

    }

    /// <summary>
    /// Each skill is looked up by name, and a missing skill leaves its stat unchanged. The casts
    /// assume each name maps to that subclass; a mismatch throws InvalidCastException. Firepower,
    /// blast, vampire and critical add the percentage; reload and armor subtract it; speed scales
    /// by it.
    /// </summary>
    void LoadSkills()
    {
        SkillBase sk = SkillSystem.Skill("Skill_Firepower");
        if (sk != null)
        {
            SkillGainFirepower tsk = (SkillGainFirepower)sk;
            float factor = cannon.FirepowerAddive + tsk.GetProcentByLevel(tsk.Level);
            cannon.FirepowerAddive = factor;
        }

        sk = SkillSystem.Skill("Skill_Speed");
        if (sk != null)
        {
            SkillSpeed tsk = (SkillSpeed)sk;
            // Multiplicative: 200 with a 0.1 skill adds 20, giving 220.
            float factor = tankMoveSpeed * tsk.GetProcentByLevel(tsk.Level);
            tankMoveSpeed += factor;
        }

        sk = SkillSystem.Skill("Skill_ReloadSpeed");
        if (sk != null)
        {
            SkillReloadSpeed tsk = (SkillReloadSpeed)sk;
            float factor = cannon.ReloadAddive - tsk.GetProcentByLevel(tsk.Level);
            cannon.ReloadAddive = factor;
        }

        sk = SkillSystem.Skill("Skill_BlastFirepower");
        if (sk != null)
        {
            SkillBlastFirepower tsk = (SkillBlastFirepower)sk;
            float factor = cannon.BlastRangeFactor + tsk.GetProcentByLevel(tsk.Level);

            cannon.BlastRangeFactor = factor;
        }

        sk = SkillSystem.Skill("Skill_Armor");
        if (sk != null)
        {
            SkillArmor tsk = (SkillArmor)sk;
            float factor = damageOnArmorFactor - tsk.GetProcentByLevel(tsk.Level);
            damageOnArmorFactor = factor;
        }

        sk = SkillSystem.Skill("Skill_Vampire");
        if (sk != null)
        {
            SkillVampire tsk = (SkillVampire)sk;
            float factor = vampireFactor + tsk.GetProcentByLevel(tsk.Level);
            vampireFactor = factor;
        }

        sk = SkillSystem.Skill("Skill_ActiveProtection");
        if (sk != null)
        {
            SkillActiveProtection tsk = (SkillActiveProtection)sk;
            int ammo = tsk.GetAmmoCountByLevel(tsk.Level);

            ActivePRO pro = GetComponent<ActivePRO>();
            if (pro != null)
            {
                pro.LoadAmmo(ammo);
            }
        }

        sk = SkillSystem.Skill("Skill_ActiveRepair");
        if (sk != null)
        {
            SkillActiveRepair tsk = (SkillActiveRepair)sk;
            float value = tsk.GetProcentByLevel(tsk.Level);
            ActiveRepair ah = GetComponent<ActiveRepair>();
            if (ah != null)
            {
                ah.SetRepairForce(value);
            }
        }

        // Critical hits are enabled only at level above 0; otherwise the cannon's factor is forced
        // to 0.
        bool CriticalImplemented = false;

        sk = SkillSystem.Skill("Skill_CriticalDamage");
        if (sk != null)
        {
            SkillCriticalDamage tsk = (SkillCriticalDamage)sk;
            float factor = criticalDamageFactor + tsk.GetProcentByLevel(tsk.Level);
            // At level 0 the factor is still written at the next lines, but the check below then
            // overwrites cannon.CriticalFactor with 0.
            CriticalImplemented = tsk.Level > 0;
            criticalDamageFactor = factor;
            cannon.CriticalFactor = factor;
        }

        if (!CriticalImplemented)
        {
            cannon.CriticalFactor = 0;
        }
    }

    /// <summary>
    /// Applies every upgrade in the shop's list that names this tank and is owned for it, in list
    /// order, so repeated behaviours stack. A missing Shop throws, which stops Start before
    /// LoadSkills and the control setup that follows.
    /// </summary>
    void CheckUpgrades()
    {
        if (TankID == string.Empty)
        {
            Debug.Log("Tank is null return");
            return;
        }

        Shop shop = FindObjectOfType<Shop>();

        if (shop == null)
        {
            throw new System.NullReferenceException("shop is null");
        }

        foreach (var item in shop.UpgradesList)
        {
            if (item == null)
            {
                continue;
            }

            bool _foundCurrentTank = false;
            foreach (string tankId in item.RequairedTankId)
            {
                if (tankId == TankID)
                {
                    _foundCurrentTank = true;
                    break;
                }
            }

            if (!_foundCurrentTank)
            {
                continue;
            }

            // Ownership is checked per tank, under "_" + TankID.
            if (!item.HaveThisItem("_" + TankID))
            {
                continue;
            }

            Debug.Log("ACTIVATED: " + item.Id);

            switch (item.Behaviour)
            {
                case ShopItemUpgrade.UpgradeBehaviour.HEALTH:
                    {
                        // Truncate and add one: with 3, (int)(3.3) + 1 = 4, and a second upgrade
                        // gives (int)(4.4) + 1 = 5; current health is refilled to the new maximum.
                        livesMax = (int)(livesMax * 1.1f) + 1;
                        lifes = livesMax;
                        break;
                    }
                case ShopItemUpgrade.UpgradeBehaviour.SPEED:
                    {
                        // Compounds: 200 becomes 220, then 242.
                        tankMoveSpeed = tankMoveSpeed * 1.1f;
                        break;
                    }
                case ShopItemUpgrade.UpgradeBehaviour.CHANGEWEAPON:
                    {
                        if (item.RefabToReplace != null)
                        {
                            if (cannon != null)
                            {
                                cannon.bulletPrefab = item.RefabToReplace;
                            }
                            else
                            {
                                Debug.LogError("CAnnon is null");
                            }
                        }
                        else
                        {
                            Debug.LogError("No prefab to replace");
                        }
                        break;
                    }
                case ShopItemUpgrade.UpgradeBehaviour.CHANGEAUTOWEAPON:
                    {
                        ReplaceAutoWeaponProjectile(transform, item.RefabToReplace, item.BehaviourTarget);
                        break;
                    }
                case ShopItemUpgrade.UpgradeBehaviour.REPLACEFIRECOUNT:
                    {
                        ReplaceAutoWeaponFireCount(transform, item.IntToReplace);
                        break;
                    }

                case ShopItemUpgrade.UpgradeBehaviour.CHANGEMINEWEAPONFIRECOUNT:
                    {
                        // Sets the main cannon's fire count, not the auto cannons'.
                        cannon.fireCount = item.IntToReplace;
                        break;
                    }

                case ShopItemUpgrade.UpgradeBehaviour.UNHIDEOBJECTBYNAME:
                    {
                        UnhideObjectByName(transform, item.StringToReplace);
                        break;
                    }

            }
        }
    }

    /// <summary>
    /// Depth-first search over children. At each level, children before the match are searched
    /// recursively; the first child with the matching name is activated and the loop breaks, so
    /// neither its subtree nor the children after it are searched. For children A, B (match) and C,
    /// A is searched, B is shown, and C is skipped.
    /// </summary>
    private void UnhideObjectByName(Transform transform, string objectName)
    {
        foreach (Transform item in transform)
        {
            if (item.name == objectName)
            {
                item.gameObject.SetActive(true);
                break;
            }


            UnhideObjectByName(item, objectName);
        }
    }

    /// <summary>
    /// Enumerating a Transform yields its children, so every descendant AutoCannon gets the count,
    /// but one on the root object itself does not.
    /// </summary>
    private void ReplaceAutoWeaponFireCount(Transform transform, int fireCount)
    {
        foreach (Transform item in transform)
        {
            AutoCannon autoCannon = item.gameObject.GetComponent<AutoCannon>();

            if (autoCannon != null)
            {
                autoCannon.fireCount = fireCount;
            }

            ReplaceAutoWeaponFireCount(item, fireCount);
        }
    }

    /// <summary>
    /// A continue inside the switch continues the foreach, so a non-matching AutoCannon keeps its
    /// prefab and its children are not searched. Target values other than the two cases replace the
    /// prefab on every AutoCannon found.
    /// </summary>
    void ReplaceAutoWeaponProjectile(Transform transform, GameObject projectile,
        ShopItemUpgrade.UpgradeBehaviourTarget target)
    {
        foreach (Transform item in transform)
        {
            AutoCannon autoCannon = item.gameObject.GetComponent<AutoCannon>();
            if (autoCannon != null)
            {
                switch (target)
                {
                    case ShopItemUpgrade.UpgradeBehaviourTarget.BOUNCETURRETS:
                        {
                            if (autoCannon.bulletType != AutoCannon.BulletType.BouncingRocket)
                            {
                                continue;
                            }
                            break;
                        }
                    case ShopItemUpgrade.UpgradeBehaviourTarget.HOMINGMISSILE:
                        {
                            if (autoCannon.bulletType != AutoCannon.BulletType.HomingMissile)
                            {
                                continue;
                            }
                            break;
                        }
                }

                autoCannon.bulletPrefab = projectile;
            }

            ReplaceAutoWeaponProjectile(item, projectile, target);
        }
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Sets this object's layer on every call, and the layer of each descendant.
    /// </summary>
    void RecurseChangeLayer(Transform trans)
    {
        gameObject.layer = LayerMask.NameToLayer("Enemy");
        foreach (Transform t in trans)
        {
            t.gameObject.layer = LayerMask.NameToLayer("Enemy");
            RecurseChangeLayer(t);
        }
    }

    /// <summary>
    /// The write and read order must match: position, body direction, then cannon direction. Both
    /// sides then read the owner's custom properties. Health is converted with ToSingle because it
    /// is stored as the float lifes.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(bodyDirection);
            stream.SendNext(cannonDirection);
        }
        else
        {
            correctPlayerPos = (Vector3)stream.ReceiveNext();
            bodyDirection = (Vector3)stream.ReceiveNext();
            cannonDirection = (Vector3)stream.ReceiveNext();
        }

        PhotonPlayer player = NetworkView.owner;
        Hashtable playerHash = player.customProperties;


        if (playerHash.ContainsKey("Player.Health"))
        {
            multiplayerDisplayHealth = (int)System.Convert.ToSingle(playerHash["Player.Health"]);
        }

        if (!NetworkView.isMine)
        {
            if (playerHash.ContainsKey("Player.State"))
            {
                // Remote copies adopt the owner's published death state on every serialize tick,
                // and each assignment runs OnDeathStateChange again.
                IsDead = (bool)playerHash["Player.State"];
            }
        }

    }

    /// <summary>
    /// Target for the remote lerp in Update; it stays at zero until the first packet arrives.
    /// </summary>
    Vector3 correctPlayerPos = Vector3.zero;
    Quaternion correctPlayerRot = Quaternion.identity;

    /// <summary>
    /// Owner branch: the early return when the game state is None, when dead or when blocked also
    /// stops body rotation. Remote branch: the tank moves deltaTime * 5 of the remaining gap each
    /// frame, so at 60 fps that is about 8%.
    /// </summary>
    void Update()
    {
        if (_multiplayer == null || photonView.isMine)
        {
            if (Gameplay.getGameState() == Gameplay.GameState.None || !isAlive || BlockedControl)
            {
                return;
            }

            bodyDirection = getDirectionFromJoystick(leftJoystick);

            if (PlayerPrefs.GetInt("control_type", 1) == 2) // right joystick
            {
                // Normalized so stick magnitude doesn't affect aim; a released stick gives zero,
                // which RotateToDirection ignores.
                cannonDirection = getDirectionFromJoystick(rightJoystick).normalized;
                RotateToDirection(cannon.transform, cannonDirection, cannonRotationSpeed);
            }

            if (isAlive)
            {
                foreach (Touch touch in Input.touches)
                {
                    // Touches over a UI joystick steer rather than fire.
                    if (isJoystickTouched(touch.position))
                    {
                        continue;
                    }

                    bool _canFire = false;
                    // SingleTouch fires only on the frame a touch begins, while AllTime keeps
                    // firing as long as the finger is down.
                    switch (cannon.TouchControl)
                    {
                        case Cannon.CannonTouchControl.SingleTouch:
                            _canFire = touch.phase == TouchPhase.Began && isAlive;
                            break;
                        case Cannon.CannonTouchControl.AllTime:
                            _canFire = (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary) && isAlive;
                            break;
                    }

                    if (_canFire)
                    {
                        if (_controlType == 1)
                        {
                            cannonDirection = getCannonDirection(touch.position);

                            // Touch-aim snaps the cannon instantly; the ground point lies on a
                            // plane at the tank's height, so the direction is horizontal.
                            cannon.transform.rotation = Quaternion.LookRotation(cannonDirection);
                        }

                        if (cannon.bulletType != Cannon.BulletType.MortarBomb)
                        {
                            cannon.Fire();
                        }
                        else
                        {
                            // Mortar shots are aimed at the ground point under the touch instead
                            // of firing straight ahead.
                            cannon.Fire(getWorldPoint(touch.position), false);
                        }
                        // The first qualifying touch fires and ends the loop, so at most one fire
                        // call happens per frame.
                        break;
                    }
                }
            }

            RotateToDirection(body, bodyDirection, bodyRotationSpeed);
        }
        else
        {
            RotateToDirection(cannon.transform, cannonDirection, cannonRotationSpeed);
            transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);

            RotateToDirection(body, bodyDirection, bodyRotationSpeed);
        }
    }

    /// <summary>
    /// Raycasts forward from the cannon, with no range limit, against AutoAimLayerMask, and fires
    /// only when the hit collider is tagged "Enemy"; mortars target the hit object's position.
    /// </summary>
    void AutoAimCheck()
    {
        if (!AutoAim)
        {
            return;
        }

        RaycastHit hit;

        bool _abort = !(Physics.Raycast(cannon.transform.position, cannon.transform.TransformDirection(Vector3.forward),
            out hit, Mathf.Infinity, AutoAimLayerMask));

        if (_abort)
        {
            return;
        }

        if (hit.collider == null)
        {
            return;
        }

        if (hit.collider.tag != "Enemy")
        {
            return;
        }

        if (cannon.bulletType != Cannon.BulletType.MortarBomb)
        {
            cannon.Fire();
        }
        else
        {
            cannon.Fire(hit.collider.transform.position, false);
        }
    }

    /// <summary>
    /// Multiplayer only: the RPC goes to all clients carrying the victim's and the shooter's view
    /// IDs, and YouHited lets only the victim's owner apply the damage.
    /// </summary>
    public void OnHitPlayer(TankController hitPlayer)
    {
        if (_multiplayer != null)
        {
            if (hitPlayer == null)
            {
                throw new System.Exception("hited player is null");
            }

            Debug.Log(hitPlayer.transform.root.gameObject.name);

            hitPlayer.NetworkView.RPC("YouHited", PhotonTargets.All, hitPlayer.NetworkView.viewID, NetworkView.viewID);
        }
    }

    /// <summary>
    /// The owner asks other clients to show the shot through the Fire RPC.
    /// </summary>
    public void FireEvent()
    {
        if (_multiplayer != null && photonView.isMine)
        {
            photonView.RPC("Fire", PhotonTargets.Others);
        }
    }

    /// <summary>
    /// Runs on the other clients; FireProjectile receives true.
    /// </summary>
    [PunRPC]
    public void Fire()
    {
        Debug.Log("Fire");
        cannon.FireProjectile(true);
    }

    /// <summary>
    /// Only the victim's owner applies the hit, a fixed power of 1, which AddDamage then scales by
    /// armor.
    /// </summary>
    [PunRPC]
    public void YouHited(int viewId, int killerViewId)
    {
        if (!NetworkView.isMine)
        {
            return;
        }

        if (NetworkView.viewID != viewId)
        {
            return;
        }

        AddDamage(1, false, viewId, killerViewId);
    }

    /// <summary>
    /// Velocity is overwritten every physics step rather than adding force, so the tank stops at
    /// once when the stick is released or the tank dies.
    /// </summary>
    void FixedUpdate()
    {
        if (_multiplayer == null || photonView.isMine)
        {
            if (GetComponent<Rigidbody>() == null || BlockedControl)
            {
                return;
            }

            if (isAlive)
            {
                GetComponent<Rigidbody>().velocity = (bodyDirection * tankMoveSpeed * Time.deltaTime);
            }
            else
            {
                GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
        }
    }

    Vector3 getBodyDirection()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        return new Vector3(horizontal, 0, vertical).normalized;
    }

    /// <summary>
    /// Vector from the tank to the ground point under the screen position.
    /// </summary>
    Vector3 getCannonDirection(Vector3 target)
    {
        return getWorldPoint(target) - transform.position;
    }

    /// <summary>
    /// Intersects the camera ray with a horizontal plane at the tank's height; when the ray is
    /// parallel or points away, it returns the world origin.
    /// </summary>
    Vector3 getWorldPoint(Vector3 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);
        Plane plane = new Plane(Vector3.up, transform.position);
        float dist = 0;

        if (plane.Raycast(ray, out dist))
        {
            return ray.GetPoint(dist);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Slerp with t = speed * deltaTime eases toward the target, for example 10 * 0.016 = 0.16 of
    /// the remaining turn per frame; a zero direction is skipped, so the last heading is kept.
    /// </summary>
    void RotateToDirection(Transform _transform, Vector3 direction, float rotationSpeed)
    {
        if (direction != Vector3.zero)
        {
            Quaternion toRotation = Quaternion.LookRotation(direction);
            _transform.rotation = Quaternion.Slerp(_transform.rotation, toRotation, rotationSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Offset x maps to world x and offset y to world z; it isn't normalized, so body speed grows
    /// with stick deflection.
    /// </summary>
    Vector3 getDirectionFromJoystick(Joystick joystick)
    {
        if (joystick.isMoving)
        {
            float horizontal = joystick.offset.x;
            float vertical = joystick.offset.y;

            return new Vector3(horizontal, 0, vertical);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// UI raycast at the touch point; any hit tagged "Joystick" counts.
    /// </summary>
    bool isJoystickTouched(Vector3 touchPosition)
    {
        PointerEventData pe = new PointerEventData(EventSystem.current);
        pe.position = touchPosition;

        List<RaycastResult> hits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pe, hits);
        foreach (RaycastResult h in hits)
        {
            if (h.gameObject.tag == "Joystick")
            {
                return true;
            }
        }

        return false;
    }

    // Добавляет в таблицу игрока в мультиплеере информацию о здороваье игрока
    void UpdateHealthbar()
    {
        // The local or single-player tank registers with the screen health bar.
        if (_multiplayer == null || NetworkView.isMine)
        {
            _healthBar.SetMainTank(this);
        }
        UpdateNetworkHealth();
    }

    // Передает информацию об уровне жизней игрока 
    void UpdateNetworkHealth()
    {
        if (_multiplayer == null)
        {
            return;
        }

        if (!NetworkView.isMine)
        {
            return;
        }

        PhotonPlayer localPlayer = PhotonNetwork.player;
        Hashtable playerHash = localPlayer.customProperties;

        if (!playerHash.ContainsKey("Player.Health"))
        {
            playerHash.Add("Player.Health", lifes);
        }
        else
        {
            playerHash["Player.Health"] = lifes;
        }

        multiplayerDisplayHealth = (int)lifes;
        localPlayer.SetCustomProperties(playerHash);
    }

    // Возвращает количество здоровья игрока в мультиплеере
    int GetMultiplayerLifes()
    {
        PhotonPlayer localPlayer = PhotonNetwork.player;
        Hashtable playerHash = localPlayer.customProperties;

        if (playerHash.ContainsKey("Player.Health"))
        {
            return (int)System.Convert.ToSingle(playerHash["Player.Health"]);
        }

        return 0;
    }

    // Добавляет урон танку
    public void AddDamage(float power, bool critical, int viewID = -1, int killerViewId = -1)
    {
        if (_multiplayer != null && !NetworkView.isMine)
        {
            return;
        }

        // damageOnArmorFactor scales incoming damage and is lowered by the armor skill.
        float damage = power * damageOnArmorFactor;

        lifes -= damage;
        UpdateNetworkHealth();

        if (_hUDRoot != null)
        {
            // Critical hits show yellow text at size 24; normal hits show red text at size 16.
            _hUDRoot.NewText("-" + damage.ToString(), body.transform, critical ? Color.yellow : Color.red, critical ? 24 : 16, 60, -1, 2.2f, bl_Guidance.LeftDown);
        }

        if (lifes <= 0)
        {
            if (_multiplayer == null)
            {
                Gameplay.SetGameOver(false, 1.5f);
            }
            else
            {
                PhotonView killer = PhotonView.Find(killerViewId);
                PhotonView player = PhotonView.Find(viewID);

                // If either view is not found, OnDeath is skipped and only the error is logged,
                // yet the explosion below still runs.
                if (player != null && killer != null)
                {
                    OnDeath(player.owner.ID, killer.owner.ID);
                }
                else
                {
                    Debug.LogError("cant find player: " + viewID);
                }
            }

            if (_multiplayer != null)
            {
                OnExplode();
            }
            else
            {
                Explode();
            }
        }
    }

    [PunRPC]
    void OnDeath(int playerId, int killerId)
    {
        if (IsDead)
        {
            return;
        }

        IsDead = true;

        PhotonPlayer player = PhotonPlayer.Find(playerId);
        PhotonPlayer killer = PhotonPlayer.Find(killerId);
        if (NetworkView.isMine)
        {

            // Sent to Others, not All, because this client is already running it.
            NetworkView.RPC("OnDeath", PhotonTargets.Others, playerId, killerId);

            RespawnCall();

            ScoreDeath();

            if (playerId != killerId)
            {
                ScoreFragTo(killer);
            }

            UpdateNetworkDeath();

            if (PlayerInfo.instance != null)
            {
                PlayerInfo.instance.IncrementAndSave("Deaths", 1, true);
            }
        }

        if (_hUDRoot != null)
        {
            _hUDRoot.RemoveTextOnThisTransform(body.transform);
        }

        _CameraShake cs = FindObjectOfType<_CameraShake>();
        if (cs != null)
        {
            cs.DoShake(1, new Vector3(1, 1, 1), new Vector3(0.2f, 0.2f, 0.2f), 0.1f, 10, 0.1f, 1f, false);
        }
    }

    /// <summary>
    /// Publishes IsDead under "Player.State", which remote copies read in OnPhotonSerializeView.
    /// </summary>
    void UpdateNetworkDeath()
    {
        if (_multiplayer == null)
        {
            return;
        }

        if (!NetworkView.isMine)
        {
            return;
        }

        PhotonPlayer localPlayer = PhotonNetwork.player;
        Hashtable playerHash = localPlayer.customProperties;

        if (!playerHash.ContainsKey("Player.State"))
        {
            playerHash.Add("Player.State", IsDead);
        }
        else
        {
            playerHash["Player.State"] = IsDead;
        }

        localPlayer.SetCustomProperties(playerHash);
    }

    /// <summary>
    /// The shadow hides while dead, and the overhead bar shows only for other players' living
    /// tanks.
    /// </summary>
    void OnDeathStateChange()
    {
        if (TankShadow != null)
        {
            TankShadow.enabled = !IsDead;
        }

        if (MultiplayerHealthBar != null && MultiplayerHealthBar.canvasGroup != null)
        {
            MultiplayerHealthBar.canvasGroup.gameObject.SetActive(!_isDead && !NetworkView.isMine);
        }
    }

    void ScoreDeath()
    {
        ScoreTo(NetworkView.owner, "Player.DeathCount", 1);
    }

    void ScoreFragTo(PhotonPlayer killer)
    {
        ScoreTo(killer, "Player.FragCount", 1);
        GetNewFrag(killer);
    }

    /// <summary>
    /// Read-modify-write on the given player's properties, which may be another player's, such as
    /// the killer's; a null player is ignored.
    /// </summary>
    void ScoreTo(PhotonPlayer player, string scoreName, int points)
    {
        if (player != null)
        {
            Hashtable playerHash = player.customProperties;

            if (!playerHash.ContainsKey(scoreName))
            {
                playerHash.Add(scoreName, points);
            }
            else
            {
                // The stored value must be a boxed int. ClearMultiplayerStatistics and the Add
                // branch both store ints, so the cast holds as long as nothing else writes these
                // keys as another type.
                int value = (int)playerHash[scoreName];
                value += points;
                playerHash[scoreName] = value;
            }

            player.SetCustomProperties(playerHash);
        }
    }

    /// <summary>
    /// Existing counts are kept; only missing keys are seeded with 0.
    /// </summary>
    void ClearMultiplayerStatistics() // only for local player
    {
        Hashtable localHash = PhotonNetwork.player.customProperties;
        if (!localHash.ContainsKey("Player.FragCount"))
        {
            localHash["Player.FragCount"] = 0;
        }

        if (!localHash.ContainsKey("Player.DeathCount"))
        {
            localHash["Player.DeathCount"] = 0;
        }

    }

    /// <summary>
    /// The owner broadcasts the killer's ID; in AddSelfFrag, only the client whose local player has
    /// that ID adds the frag and saves "Kills".
    /// </summary>
    public void GetNewFrag(PhotonPlayer player)
    {
        if (_multiplayer != null)
        {
            if (photonView.isMine)
            {
                photonView.RPC("AddSelfFrag", PhotonTargets.All, player.ID);
            }
        }
    }

    [PunRPC]
    public void AddSelfFrag(int playerId)
    {
        PhotonPlayer player = PhotonPlayer.Find(playerId);
        if (player != null && player.isLocal)
        {
            Debug.Log("AddSelfFrag");
            if (Gameplay != null)
            {
                Gameplay.AddFrags(1);
            }

            if (PlayerInfo.instance != null)
            {
                PlayerInfo.instance.IncrementAndSave("Kills", 1, true);
            }

        }
    }

    private void MarkForFrag()
    {
        Debug.LogError("Send frag");
        Gameplay.AddFrags(1);
    }

    /// <summary>
    /// Starts two coroutines that each wait one second: one revives the tank through the respawn
    /// RPC, and the other moves it to a spawn point and refills its health.
    /// </summary>
    void RespawnCall()
    {
        RespawnProcess();
        StartCoroutine(RespawnLocallyCoroutine());
    }

    // Восстанавливает здоровье танка до изначального значения
    public void RepairTank()
    {
        lifes = livesMax;
    }

    // Восстанавливает здоровье танка до переданного значения
    public void RepairTank(float value)
    {
        lifes += value;

        if (lifes >= livesMax)
        {
            lifes = livesMax;
        }
    }

    IEnumerator RespawnLocallyCoroutine()
    {
        yield return new WaitForSeconds(1);
        RespawnLocally();
        lifes = livesMax;
        UpdateNetworkHealth();

        if (lifeBar != null)
        {
            lifeBar.ResetLives();
        }
    }

    void RespawnProcess()
    {
        StartCoroutine(RespawnCoroutine());
    }

    IEnumerator RespawnCoroutine()
    {
        yield return new WaitForSeconds(1);
        Respawn();
    }

    /// <summary>
    /// If GetRandomSpawn returns null, the tank stays where it is.
    /// </summary>
    void RespawnLocally()
    {
        Transform spawn = _spawn.GetRandomSpawn();

        if (spawn != null)
        {
            Vector3 spawnPos = spawn.position;
            transform.position = spawnPos;
        }
    }

    void Respawn()
    {
        if (_multiplayer != null)
        {
            photonView.RPC("RepawnRPC", PhotonTargets.All);
        }
        else
        {
            RepawnRPC(null);
        }
    }

    [PunRPC]
    void RepawnRPC(PhotonMessageInfo info)
    {
        TankController[] tanks = FindObjectsOfType<TankController>();

        foreach (TankController tank in tanks)
        {
            if (info.sender.ID == tank.photonView.owner.ID) // find in all MainTank with enemy id
            {
                tank.isAlive = true;

                tank.body.GetComponent<Collider>().enabled = true;

                StartCoroutine(ShowRender(tank.transform));
            }
        }
    }

    IEnumerator ShowRender(Transform t)
    {
        yield return new WaitForSeconds(1f);
        ShowRenderState(t);
    }

    /// <summary>
    /// The owner republishes the cleared death state. The respawn effect is parented to the tank so
    /// it follows it, and every renderer under t is turned back on.
    /// </summary>
    void ShowRenderState(Transform t)
    {
        IsDead = false;
        if (NetworkView.isMine)
        {
            UpdateNetworkDeath();
        }

        if (RespawnSfx != null)
        {
            GameObject g = Instantiate(RespawnSfx, transform.position, transform.rotation) as GameObject;
            g.transform.SetParent(transform);
        }

        foreach (Renderer item in t.GetComponentsInChildren<Renderer>())
        {
            item.enabled = true;
        }
    }

    /// <summary>
    /// Every client explodes the sender's tank; the receiver matches by sender and doesn't use the
    /// ID argument.
    /// </summary>
    void OnExplode()
    {
        int playerId = photonView.owner.ID;
        photonView.RPC("PlayerExplodeEffect", PhotonTargets.All, playerId);
    }

    [PunRPC]
    public void PlayerExplodeEffect(int killedId, PhotonMessageInfo info)
    {
        TankController[] tanks = FindObjectsOfType<TankController>();

        foreach (TankController tank in tanks)
        {
            if (info.sender == tank.photonView.owner)
            {
                tank.Explode();
            }
        }
    }

    /// <summary>
    /// Runs once per life because of the isAlive guard, until RepawnRPC resets it. The sound plays
    /// only when the "sound_enabled" pref is 1, which is also the default. The body collider and
    /// all renderers are turned off, and the explosion object is destroyed after 2 s.
    /// </summary>
    void Explode()
    {
        if (!isAlive)
        {
            return;
        }

        isAlive = false;

        if (GetComponent<AudioSource>() != null)
        {
            if (PlayerPrefs.GetInt("sound_enabled", 1) == 1)
            {
                GetComponent<AudioSource>().Play();
            }
        }

        body.GetComponent<Collider>().enabled = false; 

        foreach (Renderer item in GetComponentsInChildren<Renderer>())
        {
            item.enabled = false;
        }

        GameObject explosion = (GameObject)Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        Destroy(explosion, 2);
    }

    public bool IsAlive()
    {
        return isAlive;
    }
}
