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
        var playerHealth = With(player.AddComponent<Health>(), ("_maxHP", 10f), ("_damagedInvulnerabilityTime", 1f));
        playerHealth.Events._DamageTakenEvents.OnDied.AddListener(_ => menu.ShowLoseScreen());
        player.AddComponent<VisualEffect>().SetVector4("PlayerColor", new Color(0.2f, 0.9f, 0.3f));
        With(player.AddComponent<PlayerMovement>(), ("_movementSpeed", 300f));
        var shooting = player.AddComponent<ShootingSystem>();
        shooting.ShootingStartLocation = Make("ShootingStartLocation", player.transform).transform;
        shooting.BulletPrefab = Bullet(prefabs, "PlayerBullet", "Boss", 750);
        shooting.BulletPrefab.AddComponent<PlayerBullet>();
        if (android)
        {
            player.AddComponent<PlayerControllerAndroid>();
        }
        else
        {
            With(player.AddComponent<PlayerController>(), ("_cursorObject", Make("Cursor")));
        }
        With(player.AddComponent<Player>(), ("CameraEffects", cameraEffects), ("_healthyColor", new Color(0.2f, 0.9f, 0.3f)), ("_deadColor", new Color(0.5f, 0.1f, 0.1f)));

        var boss = Make("Boss", tag: "Boss", active: false);
        menu.Boss = boss;
        boss.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        var bossHealth = With(boss.AddComponent<Health>(), ("_maxHP", 100f), ("_damagedInvulnerabilityTime", 0.1f));
        bossHealth.Events._DamageTakenEvents.OnDied.AddListener(_ => menu.ShowWinScreen());
    }

    /// <summary>Scene 1, "MainMenuScene": the sample and debug scripts.</summary>
    public static void MainMenuScene()
    {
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
    static T With<T>(T target, params (string name, object value)[] fields)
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
