using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J22: the Sinatra and Battle Bros cartridges played on the living-room TV. Sinatra's screen buttons are shot with
/// the light gun through the TV canvas; its animation events (Crush, HitByTruck, TriggerBandit, Fly) are sent with
/// SendMessage, as the animator stand-in fires none. The 2D physics stand-in does not simulate, so Battle Bros gets
/// the OnTriggerEnter2D/OnCollisionEnter2D messages the engine sends when the bro meets a body.
/// </summary>
public class CartridgeGameTests : World
{
    static readonly Vector3 SlotPos = new Vector3(0f, 1f, 1f);

    /// <summary>The boot objects and the TV (menu video, intro) with the game's channel, as the living room holds them.</summary>
    static TelevisionChannelManager BuildTelevision(TelevisionChannel game)
    {
        DuckSeasonManager.isSceneLoadingComplete = true;
        Boot.CreateBootObjects();
        UnityEngine.Object.DestroyImmediate(GameObject.Find("Splash"));
        GameObject movies = Inactive("MovieManager", typeof(MovieManager));
        movies.GetComponent<MovieManager>().playableVideos = new MovieManager.PlayableVideo[0];
        movies.SetActive(true);
        GameObject tv = Inactive("Television", typeof(TelevisionChannelManager), typeof(Television));
        TelevisionChannelManager channels = tv.GetComponent<TelevisionChannelManager>();
        channels.cVideos = new GameObject("Videos").AddComponent<VideoChannel>();
        channels.cGameIntro = new GameObject("Intro", typeof(Animator), typeof(GameIntroChannel)).GetComponent<GameIntroChannel>();
        if (game is SinatraControl)
            channels.cSinatra = game;
        else
            channels.cBattleBros = game;
        tv.SetActive(true);
        return channels;
    }

    /// <summary>The cartridge falls into the console's slot and the intro plays through to its end (its animation event).</summary>
    static void DropCartridge(ConsoleGames game)
    {
        GameObject slot = Inactive("CartridgeSlot", typeof(BoxCollider), typeof(AudioSource), typeof(GameSystemCartridgeInput));
        slot.transform.position = SlotPos;
        slot.GetComponent<BoxCollider>().isTrigger = true;
        slot.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        GameSystemCartridgeInput input = slot.GetComponent<GameSystemCartridgeInput>();
        input.tags = new[] { "cartridge" };
        input.audioSource = slot.GetComponent<AudioSource>();
        input.socket = new GameObject("Socket").transform;
        input.socket.SetParent(slot.transform, false);
        slot.SetActive(true);

        GameObject go = Inactive("Cartridge", typeof(BoxCollider), typeof(Rigidbody), typeof(CartridgeGrabbable));
        go.tag = "cartridge";
        go.transform.position = SlotPos + Vector3.up * 0.15f;
        go.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.02f, 0.1f);
        CartridgeGrabbable cartridge = go.GetComponent<CartridgeGrabbable>();
        cartridge.HighlightRenderers = cartridge.renderers = new Renderer[0];
        cartridge.SubColliders = new Collider[0];
        cartridge.grabbedAudioClips = cartridge.thrownAudioClips = new AudioClip[0];
        cartridge.game = game;
        go.SetActive(true);
        EngineHost.Run(0.5f);
        GameObject.Find("Intro").SendMessage("OnIntroComplete");
        Frames(1);
    }

    static GameObject Part(string name, Transform parent, float x, float y, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    static GameObject Button(string name, Transform parent, float x, float y, UnityEngine.Events.UnityAction onClick)
    {
        GameObject go = Part(name, parent, x, y, typeof(Image), typeof(UnityEngine.UI.Button));
        ((RectTransform)go.transform).sizeDelta = new Vector2(40f, 40f);
        go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(onClick);
        return go;
    }

    SinatraControl sinatra;
    LightgunFPS gun;

    /// <summary>
    /// Sinatra's channel: an 800 x 600 TV canvas with the title, game, victory and defeat screens (the game screen's
    /// middle at canvas 400, 300), the hero with his gun and bullet pool, three thugs, the boss; the TV's event system
    /// and the light gun. The cartridge is then played: the title shows.
    /// </summary>
    void PlaySinatra(bool thugsShoot = false)
    {
        GameObject root = Inactive("Sinatra", typeof(SinatraControl));
        sinatra = root.GetComponent<SinatraControl>();
        sinatra.scrollSpeed = 8f;
        sinatra.enemyShoot = thugsShoot;
        RectTransform canvas = (RectTransform)Part("Canvas", root.transform, 0f, 0f, typeof(Canvas)).transform;
        canvas.sizeDelta = new Vector2(800f, 600f);
        sinatra.titleScreen = Part("Title", canvas, 400f, 300f);
        Button("Start", sinatra.titleScreen.transform, 0f, 0f, sinatra.StartGamePress);
        sinatra.victoryScreen = Part("Victory", canvas, 400f, 300f);
        sinatra.defeatScreen = Part("Defeat", canvas, 400f, 300f);
        sinatra.gameScreen = Part("Game", canvas, 400f, 300f);
        sinatra.gameScreen.SetActive(false);
        Transform screen = sinatra.gameScreen.transform;
        sinatra.leftArrow = Button("Left", screen, -150f, 0f, sinatra.LeftClick);
        sinatra.rightArrow = Button("Right", screen, 150f, 0f, sinatra.RightClick);
        sinatra.backgroundScroller = Part("Background", screen, 0f, 0f);
        sinatra.groundCracks = Part("Cracks", screen, 0f, 0f);
        sinatra.playerSplat = Part("Splat", screen, 0f, 0f);
        sinatra.truckSplat = Part("TruckSplat", screen, 0f, 0f);
        sinatra.truckSplatParent = screen;
        sinatra.catTrigger = Part("CatTrigger", screen, 0f, 0f);
        sinatra.DodgeText = Part("Dodge", screen, 0f, 0f);
        sinatra.muzzleFlash = Part("Flash", screen, 0f, 0f);
        sinatra.banditoAnim = Part("Bandit", screen, 0f, 0f, typeof(Animator)).GetComponent<Animator>();
        sinatra.leftTruckAnim = Part("LeftTruck", screen, 0f, 0f, typeof(Animator)).GetComponent<Animator>();
        sinatra.rightTruckAnim = Part("RightTruck", screen, 0f, 0f, typeof(Animator)).GetComponent<Animator>();
        sinatra.cursor = Part("Cursor", screen, 0f, 0f, typeof(UIFollowCursor));
        sinatra.hotSpot = new[] { Part("HotLeft", screen, -100f, -50f).transform, Part("HotRight", screen, 100f, -50f).transform };
        sinatra.player = Part("Hero", screen, 0f, 0f, typeof(Animator), typeof(SinatraHealth));
        sinatra.anim = sinatra.player.GetComponent<Animator>();
        sinatra.playerHealth = sinatra.player.GetComponent<SinatraHealth>();
        sinatra.gunTip = Part("GunTip", sinatra.player.transform, 0f, 0f);
        sinatra.shootClip = new AudioClip[1];
        sinatra.thugClips = new AudioClip[3];
        sinatra.currEnemies = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            sinatra.currEnemies[i] = Part("Thug" + i, screen, 80f, -20f, typeof(BoxCollider), typeof(Animator), typeof(SinatraHealth), typeof(SinatraEnemyControl));
            sinatra.currEnemies[i].GetComponent<BoxCollider>().size = new Vector3(20f, 40f, 20f);
        }
        sinatra.enemyAHealth = sinatra.currEnemies[0].GetComponent<SinatraHealth>();
        sinatra.enemyBHealth = sinatra.currEnemies[1].GetComponent<SinatraHealth>();
        sinatra.enemyCHealth = sinatra.currEnemies[2].GetComponent<SinatraHealth>();
        sinatra.bossMover = Part("BossMover", root.transform, 0f, 0f);
        sinatra.boss = Part("Boss", sinatra.bossMover.transform, 0f, 0f, typeof(BoxCollider), typeof(Animator), typeof(SinatraHealth));
        sinatra.boss.GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 20f);
        sinatra.bossAnim = sinatra.boss.GetComponent<Animator>();
        sinatra.bossHealth = sinatra.boss.GetComponent<SinatraHealth>();
        sinatra.bossHealth.bossCollider = sinatra.boss.GetComponent<BoxCollider>();
        sinatra.bullets = new SinatraProjectile[6];
        for (int i = 0; i < sinatra.bullets.Length; i++)
        {
            GameObject bullet = Part("Bullet" + i, screen, 0f, 0f, typeof(BoxCollider), typeof(Rigidbody), typeof(SinatraProjectile));
            bullet.GetComponent<BoxCollider>().isTrigger = true;
            bullet.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
            bullet.GetComponent<Rigidbody>().isKinematic = true;
            bullet.SetActive(false);
            sinatra.bullets[i] = bullet.GetComponent<SinatraProjectile>();
        }
        root.SetActive(true);

        TelevisionChannelManager channels = BuildTelevision(sinatra);
        new GameObject("EventSystem", typeof(EventSystem), typeof(TelevisionInputModule));
        GameObject gunObject = Inactive("Lightgun", typeof(AudioSource), typeof(LightgunFPS));
        gun = gunObject.GetComponent<LightgunFPS>();
        gun.triggerAudioClips = new AudioClip[0];
        gun.firePointSocket = new GameObject("FirePoint").transform;
        gun.televisionChannelManager = channels;
        GameObject receiver = Inactive("TVInput", typeof(TelevisionInputReciever));
        TelevisionInputReciever tvInput = receiver.GetComponent<TelevisionInputReciever>();
        tvInput.tvUICanvasRect = canvas;
        tvInput.displaySizeInWorld = new Vector2(0.8f, 0.6f);
        tvInput.lightgun = gun;
        gun.televisionInputReciever = tvInput;
        receiver.SetActive(true);
        gunObject.SetActive(true);
        DropCartridge(ConsoleGames.SINATRA);
    }

    /// <summary>The light gun, 2 m before the 0.8 m wide screen, aimed at a point of the game screen (its middle is 0, 0).</summary>
    void Aim(float x, float y)
    {
        gun.firePointSocket.position = new Vector3(-x / 1000f, y / 1000f, -2f);
        Frames(5);
    }

    void Shoot(float x, float y)
    {
        Aim(x, y);
        gun.FireLightGun();
        Frames(3);
        gun.ReleaseTrigger();
        EngineHost.Run(0.6f);
    }

    /// <summary>Start, then three times: the right arrow, and the thug of that scene shot down.</summary>
    void FightThroughTheThugs()
    {
        Shoot(0f, 0f);
        for (int i = 0; i < 3; i++)
        {
            Shoot(150f, 0f);
            EngineHost.Run(0.5f);
            Assert.True(sinatra.currEnemies[i].activeSelf);
            Shoot(10f, -20f);
            EngineHost.Run(0.3f);
            Assert.False(sinatra.currEnemies[i].activeSelf);
            Assert.True(sinatra.rightArrow.activeSelf);
        }
        Shoot(150f, 0f);
        EngineHost.Run(1.5f);
    }

    [Fact]
    public void SinatraShotThroughItsThugsAndBossCompletesItsCartridge()
    {
        PlaySinatra();
        Assert.True(sinatra.titleScreen.activeSelf);
        Assert.False(sinatra.gameIsPlaying);

        FightThroughTheThugs();
        Assert.True(sinatra.boss.activeInHierarchy);
        Assert.Same(sinatra.gameScreen.transform, sinatra.bossMover.transform.parent);

        Aim(80f, -50f);
        sinatra.SendMessage("Crush");
        EngineHost.Run(1.5f);
        Assert.True(sinatra.player.activeSelf);
        Assert.True(sinatra.bossFight);
        Shoot(65f, -50f);
        EngineHost.Run(0.3f);
        Assert.False(sinatra.faceRight);
        Assert.True(sinatra.bossHealth.dead);
        Assert.False(sinatra.bossHealth.bossCollider.enabled);
        Assert.Equal(GameCartridge.NONE, DuckSeasonManager.instance.gameCartridges);

        EngineHost.Run(3f);
        Assert.True(sinatra.victoryScreen.activeSelf);
        Assert.Equal(GameCartridge.SINATRA, DuckSeasonManager.instance.gameCartridges);
        AssertNoScriptErrors();
    }
}
