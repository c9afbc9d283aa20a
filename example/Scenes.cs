// The host's scenes: what Unity would load from the scene files, built in code with the objects
// and field values that the game's scripts look up and read.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// MainMenu copies this into the menu object when it builds the scene, so a later change
    /// reaches no menu until the scene is built again.
    /// </summary>
    public static bool Cheats;

    public static void Register()
    {
        // Each scene name maps to the code that builds it; Level1 and Survival share the
        // single-player battle, and only Multiplayer builds a network match.
        Engine.Register("MainMenu", MainMenu);
        Engine.Register("Level1", () => Battle(false));
        Engine.Register("Survival", () => Battle(false));
        Engine.Register("Multiplayer", () => Battle(true));
    }

    /// <summary>
    /// The object goes under parent, or stays at the top level when parent is null.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent == null ? null : parent.transform);
        return go;
    }

    /// <summary>
    /// Adds T on a new object of its own; callers reach that object through the returned
    /// component's gameObject.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A shown panel has alpha 1 and blocks raycasts, while a hidden one has neither. The two clips
    /// set only alpha, so blocksRaycasts keeps the value set here.
    /// </summary>
    static CanvasGroup Panel(string name, bool shown)
    {
        CanvasGroup panel = Make<CanvasGroup>(name);
        panel.alpha = shown ? 1 : 0;
        panel.blocksRaycasts = shown;
        Animation animation = panel.gameObject.AddComponent<Animation>();
        animation.clips["show_panel"] = () => panel.alpha = 1;
        animation.clips["hide_panel"] = () => panel.alpha = 0;
        return panel;
    }

    static void MainMenu()
    {
        GameObject camera = Make("MainCamera");
        // The MainCamera tag is what Camera.main looks for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();

        MenuButtonEvents menu = Make<MenuButtonEvents>("Menu");
        menu.Cheats = Cheats;
        menu.mainPanel = Panel("MainPanel", true);
        menu.levelsPanel = Panel("LevelsPanel", false);
        menu.survivalLevelsPanel = Panel("SurvivalPanel", false);
        menu.loadingPanel = Panel("LoadingPanel", false);
        menu.optionsPanel = Panel("OptionsPanel", false);
        menu.multiplayerCanvas = Panel("MultiplayerPanel", false);
        menu.soundButton = Make<Toggle>("SoundToggle", menu.optionsPanel.gameObject);
        // Each handler discards the new value and calls the menu's own handler, so flipping the
        // toggle runs that handler.
        menu.soundButton.onValueChanged = on => menu.SoundToggleButtonEvent();
        menu.musicButton = Make<Toggle>("MusicToggle", menu.optionsPanel.gameObject);
        menu.musicButton.onValueChanged = on => menu.MusicToggleButtonEvent();
        menu.controlTypeLabel = Make("ControlType", menu.optionsPanel.gameObject);
        // Nesting gives the text the path ControlType/ControlTypeButton/ControlTypeText.
        Make<Text>("ControlTypeText", Make<Button>("ControlTypeButton", menu.controlTypeLabel).gameObject);
        // These components sit on the Menu object, so a call to Menu reaches their methods too,
        // because Call tries every MonoBehaviour on the object.
        menu.gameObject.AddComponent<BonusTab>();
        menu.gameObject.AddComponent<YouTubeButton>();
        RatingPage rating = menu.gameObject.AddComponent<RatingPage>();
        rating.ratingUrl = "https://store.example/app/tanks?rate=1";
        rating.fullVersionUrl = "https://store.example/app/tanks-full";

        MoneyLabel money = Make<MoneyLabel>("MoneyLabel");
        money.moneyLText = money.gameObject.AddComponent<Text>();

        MainMenuUiMessageBox box = Make<MainMenuUiMessageBox>("MessageBox");
        box.canvasGroup = box.gameObject.AddComponent<CanvasGroup>();
        // The box stays invisible until ShowMessageBox raises alpha to 1.
        box.canvasGroup.alpha = 0;
        box.title = Make<Text>("MessageTitle", box.gameObject);
        box.message = Make<Text>("MessageText", box.gameObject);

        Make<AdsBehaviour>("Ads");
        Make<SkillSystemPointsCollector>("SkillPoints");
        ScreenFade fade = Make<ScreenFade>("ScreenFade");
        // ScreenFade.FadeOut finds this object by type; the group's alpha is left as it is until a
        // fade starts.
        fade.canvasGroup = fade.gameObject.AddComponent<CanvasGroup>();
    }

    /// <summary>
    /// Without a match the battle has one tank with no owner. A match adds the Multiplayer marker
    /// and two tanks owned by different players.
    /// </summary>
    static void Battle(bool match)
    {
        Make<Gameplay>("Gameplay");
        Make<EventSystem>("EventSystem");
        Make<bl_HUDText>("HUDText");
        Make<PlayerInfo>("PlayerInfo");

        GameObject camera = Make("MainCamera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        // The battle camera carries the follow and shake behaviours on top of the camera itself.
        camera.AddComponent<_CameraShake>();

        // The screen's x and y are the world's x and z; the sticks sit in the lower corners.
        Stick(new Rect(-100, -100, 30, 30), "JoystickLeft");
        // As x, y, width and height, the left stick spans x -100 to -70 and the right stick spans
        // x 70 to 100.
        Stick(new Rect(70, -100, 30, 30), "JoystickRight");

        PlayerHealthbar bar = Make<PlayerHealthbar>("PlayerHealthbar");
        bar.PlayerName = Make<Text>("PlayerName", bar.gameObject);
        bar.PlayerHealth = Make<Text>("PlayerHealth", bar.gameObject);
        bar.Healthbar = Make<Slider>("Healthbar", bar.gameObject);
        bar._healtbarImage = bar.Healthbar.gameObject.AddComponent<Image>();
        // One Image serves both fields.
        bar.SliderImage = bar._healtbarImage;

        LifeBar lifeBar = Make<LifeBar>("LifeBar");
        // ResetLives turns all three marks back on.
        lifeBar.lifeMarks = new[] { Make("Life1", lifeBar.gameObject), Make("Life2", lifeBar.gameObject), Make("Life3", lifeBar.gameObject) };

        Spawn spawn = Make<Spawn>("Spawn");
        spawn.spawnPoints = new[] { Make<Transform>("SpawnA", spawn.gameObject), Make<Transform>("SpawnB", spawn.gameObject) };
        spawn.spawnPoints[0].position = new Vector3(-20, 0, 0);
        // The two points are 40 apart on x, and GetRandomSpawn picks one of them.
        spawn.spawnPoints[1].position = new Vector3(20, 0, 0);

        // All skills share one object; SkillSystem.Skill finds them by Id among all SkillBase
        // components in the scene.
        GameObject skills = Make("Skills");
        Skill<SkillGainFirepower>(skills, "Skill_Firepower");
        Skill<SkillSpeed>(skills, "Skill_Speed");
        Skill<SkillReloadSpeed>(skills, "Skill_ReloadSpeed");
        Skill<SkillBlastFirepower>(skills, "Skill_BlastFirepower");
        Skill<SkillArmor>(skills, "Skill_Armor");
        Skill<SkillVampire>(skills, "Skill_Vampire");
        Skill<SkillCriticalDamage>(skills, "Skill_CriticalDamage");
        Skill<SkillActiveRepair>(skills, "Skill_ActiveRepair");
        // Skill returns the typed component, so the ammo table can be set here: levels 0 to 3 give
        // 0 to 3 ammo.
        Skill<SkillActiveProtection>(skills, "Skill_ActiveProtection").AmmoByLevel = new[] { 0, 1, 2, 3 };

        // One rocket prefab serves two upgrades. BOUNCETURRETS limits the first to bouncing
        // turrets, and the other, with target NONE, re-arms every auto-cannon.
        GameObject rocket = Engine.Prefab("BouncingRocket");
        Shop shop = Make<Shop>("Shop");
        // Every upgrade is for LightTank except Upgrade_HeavyHealth. Upgrade_Armor names
        // ArmorPlates, which is the name Tank gives its hidden armor.
        shop.UpgradesList = new[]
        {
            Upgrade("Upgrade_Health", ShopItemUpgrade.UpgradeBehaviour.HEALTH),
            Upgrade("Upgrade_Speed", ShopItemUpgrade.UpgradeBehaviour.SPEED),
            Upgrade("Upgrade_HeavyShell", ShopItemUpgrade.UpgradeBehaviour.CHANGEWEAPON, Engine.Prefab("HeavyShell")),
            Upgrade("Upgrade_BouncingRockets", ShopItemUpgrade.UpgradeBehaviour.CHANGEAUTOWEAPON, rocket, ShopItemUpgrade.UpgradeBehaviourTarget.BOUNCETURRETS),
            Upgrade("Upgrade_Rockets", ShopItemUpgrade.UpgradeBehaviour.CHANGEAUTOWEAPON, rocket),
            Upgrade("Upgrade_AutoFireCount", ShopItemUpgrade.UpgradeBehaviour.REPLACEFIRECOUNT, number: 3),
            Upgrade("Upgrade_MineCount", ShopItemUpgrade.UpgradeBehaviour.CHANGEMINEWEAPONFIRECOUNT, number: 2),
            Upgrade("Upgrade_Armor", ShopItemUpgrade.UpgradeBehaviour.UNHIDEOBJECTBYNAME, text: "ArmorPlates"),
            Upgrade("Upgrade_HeavyHealth", ShopItemUpgrade.UpgradeBehaviour.HEALTH, tankId: "HeavyTank")
        };

        GameObject target = Make("Target");
        target.tag = "Enemy";
        target.layer = LayerMask.NameToLayer("Enemy");
        target.transform.position = new Vector3(0, 0, 30);
        // The target stands 30 units ahead on z, on the Enemy layer that each tank's
        // AutoAimLayerMask selects.
        target.AddComponent<Collider>().radius = 2;

        if (!match)
        {
            // This tank gets no owner, so it has no PhotonView and no HealthBar.
            Tank("PlayerTank");
            return;
        }

        Make<Multiplayer>("Multiplayer");
        PhotonPlayer rival = new PhotonPlayer(2, "Rival");
        PhotonNetwork.player = new PhotonPlayer(1, "Player");
        // Clearing first leaves exactly one rival even when the scene is built again.
        PhotonNetwork.otherPlayers.Clear();
        PhotonNetwork.otherPlayers.Add(rival);
        Tank("PlayerTank", PhotonNetwork.player, 1001);
        // The view ids are 1001 and 2001. The rival stands 10 ahead on z, and the player stays at
        // the origin.
        Tank("RivalTank", rival, 2001).transform.position = new Vector3(0, 0, 10);
    }

    static void Stick(Rect rect, string name)
    {
        Joystick stick = Make<Joystick>(name);
        stick.gameObject.tag = "Joystick";
        // The Joystick tag and the rect mark the object as an on-screen stick and place it.
        stick.gameObject.AddComponent<RectTransform>().rect = rect;
    }

    /// <summary>
    /// Every skill gets shares of 0, 0.1, 0.2 and 0.3, so its table covers levels 0 to 3.
    /// </summary>
    static T Skill<T>(GameObject skills, string id) where T : SkillBase, new()
    {
        T skill = skills.AddComponent<T>();
        skill.Id = id;
        skill.ProcentByLevel = new[] { 0, 0.1f, 0.2f, 0.3f };
        return skill;
    }

    /// <summary>
    /// The defaults are no prefab, target NONE, number 0, no text, and LightTank as the tank.
    /// </summary>
    static ShopItemUpgrade Upgrade(string id, ShopItemUpgrade.UpgradeBehaviour behaviour, GameObject prefab = null,
        ShopItemUpgrade.UpgradeBehaviourTarget target = ShopItemUpgrade.UpgradeBehaviourTarget.NONE, int number = 0, string text = null, string tankId = "LightTank")
    {
        return new ShopItemUpgrade { Id = id, RequairedTankId = new[] { tankId }, Behaviour = behaviour, RefabToReplace = prefab, BehaviourTarget = target, IntToReplace = number, StringToReplace = text };
    }

    /// <summary>
    /// The tank's parts are children of one root; owner and viewID are given only in a match.
    /// </summary>
    static TankController Tank(string name, PhotonPlayer owner = null, int viewID = 0)
    {
        GameObject tank = Make(name);
        GameObject body = Make("Body", tank);
        body.AddComponent<Collider>().radius = 1.5f;
        body.AddComponent<Renderer>();
        Cannon cannon = Make<Cannon>("Cannon", tank);
        cannon.gameObject.AddComponent<Renderer>();
        cannon.bulletPrefab = Engine.Prefab("Shell");
        AutoCannon bouncing = Make<AutoCannon>("RocketTurret", tank);
        bouncing.bulletType = AutoCannon.BulletType.BouncingRocket;
        AutoCannon homing = Make<AutoCannon>("MissileTurret", tank);
        homing.bulletType = AutoCannon.BulletType.HomingMissile;
        GameObject armor = Make("ArmorPlates", body);
        armor.AddComponent<Renderer>();
        // The armor starts inactive under Body, and an UNHIDEOBJECTBYNAME upgrade names it.
        armor.SetActive(false);

        tank.AddComponent<Rigidbody>();
        tank.AddComponent<AudioSource>();
        tank.AddComponent<DrawTankShadow>();
        tank.AddComponent<ActivePRO>();
        tank.AddComponent<ActiveRepair>();
        // Only owned tanks get a view, so sync and RPC calls work only on tanks in a match.
        if (owner != null)
        {
            PhotonView view = tank.AddComponent<PhotonView>();
            view.owner = owner;
            view.viewID = viewID;
        }

        TankController controller = tank.AddComponent<TankController>();
        controller.TankID = "LightTank";
        controller.body = body.transform;
        controller.cannon = cannon;
        controller.explosionPrefab = Engine.Prefab("Explosion");
        controller.RespawnSfx = Engine.Prefab("RespawnEffect");
        // This is a mask with the single bit of the Enemy layer: layer n gives 1 << n.
        controller.AutoAimLayerMask = 1 << LayerMask.NameToLayer("Enemy");
        if (owner != null)
        {
            // Only a tank in a match gets the bar over it for its player's name.
            HealthBar bar = Make<HealthBar>("HealthBar", tank);
            bar.canvasGroup = Make<CanvasGroup>("HealthBarCanvas", bar.gameObject);
            bar.playerName = Make<Text>("HealthBarName", bar.canvasGroup.gameObject);
            controller.MultiplayerHealthBar = bar;
        }
        return controller;
    }
}
