using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VFX;
using Attack = AIController.Attack;

/// <summary>
/// The scenes as the editor would save them: objects, components, serialized fields with the
/// designer's values, and the events wired in the inspector.
/// </summary>
public static class Scenes
{
    /// <summary>Scene 0, "MainScene": the menu and the boss fight.</summary>
    public static void MainScene(bool android)
    {
        var camera = Make("Main Camera", tag: "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var virtualCamera = Make("CM vcam1").AddComponent<CinemachineVirtualCamera>();
        virtualCamera.transform.position = new Vector3(0, 0, -10);
        virtualCamera.m_Lens.OrthographicSize = 5;
        var cameraEffects = Make("CameraEffects").AddComponent<CameraEffects>();
        cameraEffects.virutalCamera = virtualCamera;
        cameraEffects.cinemachineCollisionImpulseSource = virtualCamera.gameObject.AddComponent<CinemachineImpulseSource>();

        var sounds = Make("SoundContainer").AddComponent<SoundContainer>();
        sounds.soundArray = Sounds(1, "PlayerShoot", "PlayerHit", "BossBasicShot", "Scream", "Explosion", "Laser");
        sounds.musicArray = Sounds(120, "Music0", "Music1", "Music2", "Music3", "Music4");

        var menu = Make("Menu").AddComponent<MainMenu>();
        menu.MainMenuUIGO = Make("MainMenuUI");
        menu.SettingsUIGO = Make("SettingsUI", active: false);
        menu.PauseUIGO = Make("PauseUI", active: false);
        menu.LoseMenu = Make("LoseMenu", active: false);
        menu.WinScreen = Make("WinScreen", active: false);

        var settings = Make("Settings");
        var sfxSlider = Make("SFXSlider", settings.transform).AddComponent<Slider>();
        var musicSlider = Make("MusicSlider", settings.transform).AddComponent<Slider>();
        var sliderManager = With(settings.AddComponent<SliderManager>(), ("volumeSlider", sfxSlider), ("musicSlider", musicSlider));
        sfxSlider.onValueChanged.AddListener(_ => sliderManager.ChangeSFXVolume());
        musicSlider.onValueChanged.AddListener(_ => sliderManager.ChangeMusicVolume());

        var prefabs = Make("Prefabs", active: false);
        Wall("WallLeft", -10, 0, 1, 13);
        Wall("WallRight", 10, 0, 1, 13);
        Wall("WallTop", 0, 6, 21, 1);
        Wall("WallBottom", 0, -6, 21, 1);

        var player = Make("Player", tag: "Player", x: -6);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        var playerHealth = With(player.AddComponent<Health>(), ("_maxHP", 10f), ("_startHP", 10f), ("_damagedInvulnerabilityTime", 1f));
        playerHealth.Events._DamageTakenEvents.OnDied.AddListener(_ => menu.ShowLoseScreen());
        player.AddComponent<VisualEffect>().SetVector4("PlayerColor", new Color(0.2f, 0.9f, 0.3f));
        With(player.AddComponent<PlayerMovement>(), ("_movementSpeed", 6f));
        var shooting = player.AddComponent<ShootingSystem>();
        shooting.ShootingStartLocation = Make("ShootingStartLocation", player.transform).transform;
        shooting.BulletPrefab = Bullet(prefabs, "PlayerBullet", "Boss", 15);
        shooting.BulletPrefab.AddComponent<PlayerBullet>();
        shooting.BulletPrefab.GetComponent<Projectile>().Damage = 2;
        if (android)
        {
            player.AddComponent<PlayerControllerAndroid>();
        }
        else
        {
            With(player.AddComponent<PlayerController>(), ("_cursorObject", Make("Cursor")));
        }
        With(player.AddComponent<Player>(), ("CameraEffects", cameraEffects), ("_healthyColor", new Color(0.2f, 0.9f, 0.3f)), ("_deadColor", new Color(0.5f, 0.1f, 0.1f)));
        // The boss's intro enables the player's input.
        player.GetComponent<UnityEngine.InputSystem.PlayerInput>().enabled = false;

        var boss = Make("Boss", tag: "Boss", active: false);
        menu.Boss = boss;
        boss.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        var bossHealth = With(boss.AddComponent<Health>(), ("_maxHP", 100f), ("_startHP", 100f), ("_damagedInvulnerabilityTime", 0.1f));
        bossHealth.Events._DamageTakenEvents.OnDied.AddListener(_ => menu.ShowWinScreen());
        var body = Effect("Body", boss, ("Color", (Vector4)new Color(0.3f, 0.5f, 1f)));
        menu.BossBody = body;
        var heart = Effect("Heart", boss, ("SpawnRate", 16f));
        var rotatingParts = Effect("RotatingParts", boss, ("NumberOfShields", 8), ("CurrentShields", 8), ("Speed", 30f), ("Radius", 2f));
        var emotions = With(boss.AddComponent<Emotions>(), ("_rotationParts", rotatingParts), ("_shield", Effect("Shield", boss)), ("_body", body),
            ("_angerCurve", new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.25f, 1), new Keyframe(0.75f, 0), new Keyframe(1, 0.5f))));
        var bossShooting = boss.AddComponent<ShootingSystem>();
        bossShooting.ShootingStartLocation = boss.transform;
        bossShooting.BulletPrefab = Bullet(prefabs, "BossBullet", "Player", 8);
        var arsenal = With(boss.AddComponent<LaserArsenalControl>(), ("LaserPrefab", Laser("Laser", prefabs).gameObject),
            ("_templateLaser", Laser("TemplateLaser", boss)), ("_defaultLaser", Laser("DefaultLaser", boss)));
        var spawnAreas = Make("SpawnAreas");
        var spawner = With(boss.AddComponent<ExplosionSpawner>(), ("_explosionPrefab", ExplosionPrefab(prefabs)),
            ("_spawnAreas", new List<BoxCollider2D> { Area(spawnAreas, -5.5f, 6, 9), Area(spawnAreas, 5.5f, 6, 9) }));
        var ai = With(boss.AddComponent<AIController>(), ("_laserArsenalControl", arsenal), ("_explosionSpawner", spawner), ("_shootingSystem", bossShooting),
            ("_body", body), ("_heart", heart), ("_rotatingParts", rotatingParts), ("_emotions", emotions), ("_stages", new List<AIController.Stages>
            {
                Stage((Attack.Shoot, 1), (Attack.LaserAtPlayer, 2.5f), (Attack.Explosives, 3)),
                Stage((Attack.Shoot, 0.8f), (Attack.LaserAtPlayerFast, 2), (Attack.FourSpinningLasers, 6), (Attack.LaserAtPlayerSlowFollow, 3)),
                Stage((Attack.Shoot, 0.6f), (Attack.LaserAtPlayerBig, 3.5f), (Attack.Explosives, 3), (Attack.EightSpinningLasers, 8)),
                Stage((Attack.Shoot, 0.5f), (Attack.LaserAtPlayerFast, 2), (Attack.LaserAtPlayerSlowFollow, 3), (Attack.EightSpinningLasers, 8), (Attack.Explosives, 3))
            }));
        ai.cameraEffects = cameraEffects;
        ai.LaserAtPlayerParameters = LaserAsset("LaserAtPlayer", 0.5f, 0, 1, 1, 1);
        ai.LaserAtPlayerFastParameters = LaserAsset("LaserAtPlayerFast", 0.4f, 0, 0.5f, 0.6f, 1);
        ai.LaserAtPlayerBigParameters = LaserAsset("LaserAtPlayerBig", 1.5f, 0, 1.5f, 1.5f, 2);
        ai.FourSpinningLasersParameters = LaserAsset("FourSpinningLasers", 0.4f, 30, 1.5f, 4, 1);
        ai.EightSpinningLasersParameters = LaserAsset("EightSpinningLasers", 0.4f, 20, 1.5f, 4, 1);
    }

    /// <summary>Scene 1, "MainMenuScene": the sample and debug scripts.</summary>
    public static void MainMenuScene()
    {
        var sounds = Make("SoundContainer").AddComponent<SoundContainer>();
        sounds.soundArray = Sounds(1);
        sounds.musicArray = Sounds(120, "MainMenuMusic");
        Make("Music").AddComponent<Music>();
        var text = Make("Text").AddComponent<TextMeshProUGUI>();
        var dropdownWithPlaceholder = Make("DropdownWithPlaceholder").AddComponent<TMP_Dropdown>();
        dropdownWithPlaceholder.value = -1;
        With(Make("Button").AddComponent<DropdownSample>(), ("text", text), ("dropdownWithoutPlaceholder", Make("DropdownWithoutPlaceholder").AddComponent<TMP_Dropdown>()),
            ("dropdownWithPlaceholder", dropdownWithPlaceholder));
        Make("Phone").AddComponent<TMP_InputField>().inputValidator = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        var shield = Values(Make("Shield").AddComponent<VisualEffect>(), ("Radius", 1f), ("Size", 1f), ("CurrentShields", 8));
        shield.gameObject.AddComponent<testScript>();
        shield.gameObject.AddComponent<VFXOutputEventCaller>().outputEvent = "OnShieldHit";
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>Sets serialized fields, private ones too, by name.</summary>
    public static T With<T>(T target, params (string name, object value)[] fields)
    {
        foreach (var (name, value) in fields)
        {
            FieldInfo field = null;
            for (var type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            field.SetValue(target, value);
        }
        return target;
    }

    static VisualEffect Effect(string name, GameObject parent, params (string name, object value)[] values)
    {
        return Values(Make(name, parent.transform).AddComponent<VisualEffect>(), values);
    }

    static VisualEffect Values(VisualEffect effect, params (string name, object value)[] values)
    {
        foreach (var (key, value) in values)
        {
            effect._values[key] = value;
        }
        return effect;
    }

    static BoxCollider2D Area(GameObject parent, float x, float width, float height)
    {
        var area = Make("SpawnArea", parent.transform, x).AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = new Vector2(width, height);
        return area;
    }

    static AIController.Stages Stage(params (Attack attack, float cooldown)[] attacks)
    {
        return new AIController.Stages { States = attacks.Select(a => new AIController.AttackWithCooldown { attack = a.attack, cooldown = a.cooldown }).ToList() };
    }

    /// <summary>A beam with its effect's starting values; its Awake reads the effect.</summary>
    static LaserControl Laser(string name, GameObject parent)
    {
        var laser = Make(name, parent.transform).AddComponent<LaserControl>();
        Values(laser.GetComponent<VisualEffect>(), ("Width", 0.5f), ("Length", 10f), ("Color", (Vector4)new Color(1, 0.2f, 0.2f)));
        return laser;
    }

    /// <summary>Beam settings: the warning and firing times are split a quarter, a half, a quarter.</summary>
    static LaserParameters LaserAsset(string name, float width, float rotationSpeed, float warning, float firing, float damage)
    {
        var parameters = ScriptableObject.CreateInstance<LaserParameters>();
        parameters.name = name;
        parameters.DamagesTags = new List<string> { "Player" };
        parameters.CollisionTags = new List<string> { "Player", "Wall", "Rock" };
        parameters.Damage = damage;
        parameters.Width = width;
        parameters.RotationSpeed = rotationSpeed;
        parameters._Color = new Color(1, 0.2f, 0.2f);
        parameters.AnticipationStartTime = parameters.AnticipationEndTime = warning / 4;
        parameters.AnticipationMidTime = warning / 2;
        parameters.LaserStartTime = parameters.LaserEndTime = firing / 4;
        parameters.LaserMidTime = firing / 2;
        return parameters;
    }

    /// <summary>
    /// The explosion prefab: its warning, blast and rock effects, the damage trigger and the rock's
    /// solid box, both off until the explosion turns them on.
    /// </summary>
    static GameObject ExplosionPrefab(GameObject prefabs)
    {
        var root = Make("Explosion", prefabs.transform);
        var trigger = Make("ExplosionTrigger", root.transform).AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(1.6f, 1.6f);
        trigger.enabled = false;
        trigger.gameObject.AddComponent<TriggerBroadCast>();
        var rock = Make("RockCollider", root.transform, tag: "Rock").AddComponent<BoxCollider2D>();
        rock.size = new Vector2(0.8f, 0.8f);
        rock.enabled = false;
        var explosion = root.AddComponent<Explosion>();
        explosion.DamagesTags = new List<string> { "Player" };
        explosion.Damage = 2;
        explosion.KnockbackForce = 500;
        With(explosion, ("_anticipation", Effect("Anticipation", root, ("SpawnDuration", 0.8f), ("Speed", 2f))), ("_explosion", Effect("Blast", root, ("Duration", 0.5f))),
            ("_rock", Effect("Rock", root)), ("_explosionTrigger", trigger), ("_rockCollider", rock));
        return root;
    }

    static SoundContainer.Sound[] Sounds(float seconds, params string[] names)
    {
        return names.Select(n => new SoundContainer.Sound { name = n, audioClip = AudioClip.Create(n, (int)(seconds * 44100), 1, 44100, false) }).ToArray();
    }

    static void Wall(string name, float x, float y, float width, float height)
    {
        Make(name, x: x, y: y, tag: "Wall").AddComponent<BoxCollider2D>().size = new Vector2(width, height);
    }

    /// <summary>A bullet prefab: a trigger that finds its target and a smaller solid box that walls stop.</summary>
    static GameObject Bullet(GameObject prefabs, string name, string target, float speed)
    {
        var bullet = Make(name, prefabs.transform);
        bullet.AddComponent<Rigidbody2D>();
        var trigger = bullet.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(0.3f, 0.3f);
        bullet.AddComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.1f);
        var projectile = bullet.AddComponent<Projectile>();
        projectile.DamagesTags = new List<string> { target };
        projectile.CollisionTags = new List<string> { "Wall", "Rock" };
        projectile._speed = speed;
        bullet.AddComponent<VisualEffect>();
        return bullet;
    }
}
