/*
 * Plays the two cartridge games on the living-room TV, from boot to result. BuildTelevision sets
 * up the boot objects and the TV with the game's channel, and DropCartridge seats the cartridge
 * and ends the intro; only then does a test play. Sinatra is played by aiming and firing the light
 * gun: Aim turns a point on the game screen into a world position in front of the TV, and the TV's
 * input module turns the shot into a click on the UI button under it. Battle Bros is played
 * through Enters and Bumps. PlaySinatra or PlayBattleBros sets the fields sinatra, gun, bros and
 * bro, which every later helper reads.
 */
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
    /// <summary>
    /// The console slot's position; DropCartridge starts the cartridge 0.15 above it.
    /// </summary>
    static readonly Vector3 SlotPos = new Vector3(0f, 1f, 1f);

    /// <summary>The boot objects and the TV (menu video, intro) with the game's channel, as the living room holds them.</summary>
    static TelevisionChannelManager BuildTelevision(TelevisionChannel game)
    {
        // Set before the boot objects are created, so they find the scene load already marked
        // done.
        DuckSeasonManager.isSceneLoadingComplete = true;
        Boot.CreateBootObjects();
        // The splash that the boot creates is removed at once.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("Splash"));
        GameObject movies = Inactive("MovieManager", typeof(MovieManager));
        // An empty video list, so the menu channel has nothing to play.
        movies.GetComponent<MovieManager>().playableVideos = new MovieManager.PlayableVideo[0];
        movies.SetActive(true);
        // The TV stays inactive until its channels are assigned, so it starts with all of them in
        // place.
        GameObject tv = Inactive("Television", typeof(TelevisionChannelManager), typeof(Television));
        TelevisionChannelManager channels = tv.GetComponent<TelevisionChannelManager>();
        channels.cVideos = new GameObject("Videos").AddComponent<VideoChannel>();
        channels.cGameIntro = new GameObject("Intro", typeof(Animator), typeof(GameIntroChannel)).GetComponent<GameIntroChannel>();
        // Any channel that is not a SinatraControl is taken to be Battle Bros.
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
        Scenes.CartridgeSlot("CartridgeSlot", SlotPos, new Vector3(0.2f, 0.2f, 0.2f), Vector3.zero);

        GameObject go = Inactive("Cartridge", typeof(BoxCollider), typeof(Rigidbody), typeof(CartridgeGrabbable));
        go.tag = "cartridge";
        // The 0.5 s run below lets the cartridge drop into the slot.
        go.transform.position = SlotPos + Vector3.up * 0.15f;
        go.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.02f, 0.1f);
        CartridgeGrabbable cartridge = go.GetComponent<CartridgeGrabbable>();
        // Empty arrays, not null, for the grab visuals and sounds the cartridge reads.
        cartridge.HighlightRenderers = cartridge.renderers = new Renderer[0];
        cartridge.SubColliders = new Collider[0];
        cartridge.grabbedAudioClips = cartridge.thrownAudioClips = new AudioClip[0];
        cartridge.game = game;
        go.SetActive(true);
        EngineHost.Run(0.5f);
        // The frame that follows lets the game channel take over from the intro.
        GameObject.Find("Intro").SendMessage("OnIntroComplete");
        Frames(1);
    }

    static GameObject Part(string name, Transform parent, float x, float y, params Type[] components)
    {
        // Every part is a RectTransform at a local position, so x and y are canvas units from the
        // parent's origin.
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
        // Built inactive so that every reference below is in place before SinatraControl starts;
        // the root is activated only after.
        GameObject root = Inactive("Sinatra", typeof(SinatraControl));
        sinatra = root.GetComponent<SinatraControl>();
        sinatra.scrollSpeed = 8f;
        // Only the test where a thug shoots the hero sets enemyShoot.
        sinatra.enemyShoot = thugsShoot;
        RectTransform canvas = (RectTransform)Part("Canvas", root.transform, 0f, 0f, typeof(Canvas)).transform;
        canvas.sizeDelta = new Vector2(800f, 600f);
        // Each screen sits at (400, 300), the middle of the 800 x 600 canvas, so game-screen
        // positions are measured from the canvas centre. Start lies at that middle, which Shoot(0,
        // 0) hits.
        sinatra.titleScreen = Part("Title", canvas, 400f, 300f);
        Button("Start", sinatra.titleScreen.transform, 0f, 0f, sinatra.StartGamePress);
        sinatra.victoryScreen = Part("Victory", canvas, 400f, 300f);
        sinatra.defeatScreen = Part("Defeat", canvas, 400f, 300f);
        sinatra.gameScreen = Part("Game", canvas, 400f, 300f);
        // The game screen stays hidden until Start is pressed.
        sinatra.gameScreen.SetActive(false);
        Transform screen = sinatra.gameScreen.transform;
        // The arrows sit at x -150 and 150: Shoot(150, 0) moves right and Shoot(-150, 0) moves
        // left.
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
            // Three thugs, each at (80, -20) with a 20 x 40 box. enemyAHealth to enemyCHealth
            // point at them in that order.
            sinatra.currEnemies[i] = Part("Thug" + i, screen, 80f, -20f, typeof(BoxCollider), typeof(Animator), typeof(SinatraHealth), typeof(SinatraEnemyControl));
            sinatra.currEnemies[i].GetComponent<BoxCollider>().size = new Vector3(20f, 40f, 20f);
        }
        sinatra.enemyAHealth = sinatra.currEnemies[0].GetComponent<SinatraHealth>();
        sinatra.enemyBHealth = sinatra.currEnemies[1].GetComponent<SinatraHealth>();
        sinatra.enemyCHealth = sinatra.currEnemies[2].GetComponent<SinatraHealth>();
        // The boss mover starts under the channel root, not the game screen; the completion test
        // checks it has moved under the game screen once the boss comes.
        sinatra.bossMover = Part("BossMover", root.transform, 0f, 0f);
        sinatra.boss = Part("Boss", sinatra.bossMover.transform, 0f, 0f, typeof(BoxCollider), typeof(Animator), typeof(SinatraHealth));
        sinatra.boss.GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 20f);
        sinatra.bossAnim = sinatra.boss.GetComponent<Animator>();
        sinatra.bossHealth = sinatra.boss.GetComponent<SinatraHealth>();
        sinatra.bossHealth.bossCollider = sinatra.boss.GetComponent<BoxCollider>();
        // A pool of six hidden, kinematic trigger bullets.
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
        // The receiver maps the TV's 0.8 x 0.6 m face onto the 800 x 600 canvas, 1 mm per canvas
        // unit. Gun and receiver point at each other before either is activated.
        GameObject receiver = Inactive("TVInput", typeof(TelevisionInputReciever));
        TelevisionInputReciever tvInput = receiver.GetComponent<TelevisionInputReciever>();
        tvInput.tvUICanvasRect = canvas;
        tvInput.displaySizeInWorld = new Vector2(0.8f, 0.6f);
        tvInput.lightgun = gun;
        gun.televisionInputReciever = tvInput;
        receiver.SetActive(true);
        gunObject.SetActive(true);
        // The game ends up on its title screen.
        DropCartridge(ConsoleGames.SINATRA);
    }

    /// <summary>The light gun, 2 m before the 0.8 m wide screen, aimed at a point of the game screen (its middle is 0, 0).</summary>
    void Aim(float x, float y)
    {
        // Puts the fire point 2 m out: dividing x and y by 1000 turns canvas units into metres at
        // 1 mm each, with x negated. Aim(150, 0) gives (-0.15, 0, -2). The five frames let the gun
        // follow.
        gun.firePointSocket.position = new Vector3(-x / 1000f, y / 1000f, -2f);
        Frames(5);
    }

    void Shoot(float x, float y)
    {
        Aim(x, y);
        // Trigger down, held for three frames, then released, followed by 0.6 s for the click and
        // what it sets off.
        gun.FireLightGun();
        Frames(3);
        gun.ReleaseTrigger();
        EngineHost.Run(0.6f);
    }

    /// <summary>Start, then three times: the right arrow, and the thug of that scene shot down.</summary>
    void FightThroughTheThugs()
    {
        // Shoot(0, 0) presses Start.
        Shoot(0f, 0f);
        for (int i = 0; i < 3; i++)
        {
            // The right arrow scrolls to the next thug, who is up 0.5 s later. A shot at (10, -20)
            // takes him down, and the arrow comes back.
            Shoot(150f, 0f);
            EngineHost.Run(0.5f);
            Assert.True(sinatra.currEnemies[i].activeSelf);
            Shoot(10f, -20f);
            EngineHost.Run(0.3f);
            Assert.False(sinatra.currEnemies[i].activeSelf);
            Assert.True(sinatra.rightArrow.activeSelf);
        }
        // A last move right, with 1.5 s to spare, brings on the boss.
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

        // Crush is the boss's animation event. Aimed at x 80 here, the hero survives it; the test
        // aimed at x 20 is crushed.
        Aim(80f, -50f);
        sinatra.SendMessage("Crush");
        EngineHost.Run(1.5f);
        Assert.True(sinatra.player.activeSelf);
        Assert.True(sinatra.bossFight);
        // A shot at (65, -50) downs the boss: the hero turns to face left and the boss's collider
        // is switched off.
        Shoot(65f, -50f);
        EngineHost.Run(0.3f);
        Assert.False(sinatra.faceRight);
        Assert.True(sinatra.bossHealth.dead);
        Assert.False(sinatra.bossHealth.bossCollider.enabled);
        // The cartridge is credited only with the victory screen, 3 s later.
        Assert.Equal(GameCartridge.NONE, DuckSeasonManager.instance.gameCartridges);

        EngineHost.Run(3f);
        Assert.True(sinatra.victoryScreen.activeSelf);
        Assert.Equal(GameCartridge.SINATRA, DuckSeasonManager.instance.gameCartridges);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SinatraLeftArrowScrollsTheStreetTheOtherWayToTheFirstThug()
    {
        PlaySinatra();
        Shoot(0f, 0f);
        // Going left starts the right truck's drive-by and hides the left arrow. After 0.5 s the
        // street has scrolled to x 252 or more, and the first thug is up at level 1.
        Shoot(-150f, 0f);
        Assert.True(sinatra.rightTruckAnim.GetBool("driveBy"));
        Assert.False(sinatra.leftArrow.activeSelf);
        EngineHost.Run(0.5f);
        Assert.True(sinatra.backgroundScroller.transform.localPosition.x >= 252f);
        Assert.Equal(1, sinatra.level);
        Assert.True(sinatra.currEnemies[0].activeSelf);
        Assert.True(sinatra.canShoot);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SinatraHeroShotDownByAThugLosesAndTheTitleComesBack()
    {
        PlaySinatra(true);
        Shoot(0f, 0f);
        Shoot(150f, 0f);
        Assert.True(sinatra.currEnemies[0].activeSelf);

        // With the thugs shooting, the hero facing the first one is dead within 6.5 s and the
        // defeat screen shows. 3 s later the title is back, the hero's health is reset, and the
        // cartridge is not credited.
        EngineHost.Run(6.5f);
        Assert.True(sinatra.playerHealth.dead);
        Assert.True(sinatra.defeatScreen.activeSelf);
        Assert.False(sinatra.gameIsPlaying);
        EngineHost.Run(3f);
        Assert.False(sinatra.defeatScreen.activeSelf);
        Assert.True(sinatra.titleScreen.activeSelf);
        Assert.False(sinatra.playerHealth.dead);
        Assert.Equal(GameCartridge.NONE, DuckSeasonManager.instance.gameCartridges);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SinatraBossCrushingTheHeroInTheMiddleLosesAfterFiveSeconds()
    {
        PlaySinatra();
        FightThroughTheThugs();
        // Aimed at x 20, the crush lands on the hero: the splat and cracks replace him and play
        // stops. Defeat shows between 4.9 and 5.1 s later.
        Aim(20f, -50f);
        sinatra.SendMessage("Crush");
        Assert.False(sinatra.player.activeSelf);
        Assert.True(sinatra.playerSplat.activeSelf);
        Assert.True(sinatra.groundCracks.activeSelf);
        Assert.False(sinatra.gameIsPlaying);
        EngineHost.Run(4.9f);
        Assert.False(sinatra.defeatScreen.activeSelf);
        EngineHost.Run(0.2f);
        Assert.True(sinatra.defeatScreen.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SinatraHeroHitByTheTruckLosesAfterASecond()
    {
        PlaySinatra();
        Shoot(0f, 0f);
        // HitByTruck replaces the hero with the truck splat, placed under truckSplatParent at (24,
        // -63.8). The defeat screen follows within 1.1 s.
        Aim(30f, -40f);
        sinatra.SendMessage("HitByTruck");
        Assert.False(sinatra.player.activeSelf);
        Assert.Same(sinatra.truckSplatParent, sinatra.truckSplat.transform.parent);
        Assert.True(new Vector3(24f, -63.8f, 0f) == sinatra.truckSplat.transform.localPosition);
        EngineHost.Run(1.1f);
        Assert.True(sinatra.defeatScreen.activeSelf);
        AssertNoScriptErrors();
    }

    static AudioClip Clip(string name)
    {
        // A one-second mono clip: 44100 samples at 44100 Hz.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    [Fact]
    public void SinatraBlackCatShotMeowsAndComesBackOnTheNextMove()
    {
        PlaySinatra();
        sinatra.catClip = Clip("meow");
        SinatraBlackCat cat = Part("Cat", sinatra.gameScreen.transform, -60f, 10f, typeof(SinatraBlackCat)).GetComponent<SinatraBlackCat>();
        // The cat trigger sits at the screen middle, so its button's (-60, 10) is also (-60, 10)
        // on the game screen, where Shoot aims. The second listener hides the trigger, so the test
        // can see the shot take it away and the next move bring it back.
        GameObject trigger = Button("CatButton", sinatra.catTrigger.transform, -60f, 10f, cat.MakeCatSound);
        trigger.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => sinatra.catTrigger.SetActive(false));
        Shoot(0f, 0f);
        // No sound plays before the cat is shot.
        Assert.False(sinatra.GetComponent<AudioSource>().isPlaying);

        Shoot(-60f, 10f);
        Assert.True(sinatra.GetComponent<AudioSource>().isPlaying);
        Assert.False(sinatra.catTrigger.activeSelf);
        Shoot(150f, 0f);
        Assert.True(sinatra.catTrigger.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SinatraBanditRunsOffTheScreenAndTheResetBringsHimBack()
    {
        PlaySinatra();
        sinatra.banditClip = Clip("bandit");
        Shoot(0f, 0f);
        // TriggerBandit sets the bandit running with his sound; 15 s later he is gone and the flag
        // is cleared. After a HitByTruck defeat, 4.1 s bring the reset that puts him back,
        // standing, at x -213.
        sinatra.SendMessage("TriggerBandit");
        Assert.True(sinatra.banditTrig);
        Assert.True(sinatra.banditoAnim.GetBool("run"));
        Assert.True(sinatra.GetComponent<AudioSource>().isPlaying);
        EngineHost.Run(15f);
        Assert.False(sinatra.banditoAnim.gameObject.activeSelf);
        Assert.False(sinatra.banditTrig);

        sinatra.SendMessage("HitByTruck");
        EngineHost.Run(4.1f);
        Assert.True(sinatra.banditoAnim.gameObject.activeSelf);
        Assert.False(sinatra.banditoAnim.GetBool("run"));
        Assert.Equal(-213f, sinatra.banditoAnim.transform.localPosition.x);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SinatraMoneyFliesApartAndIsClearedAfterItsLifetime()
    {
        PlaySinatra();
        GameObject money = Part("Money", sinatra.gameScreen.transform, 0f, 0f);
        money.SetActive(false);
        MoneyControl control = money.AddComponent<MoneyControl>();
        // The money is built inactive so that resetTime and its single bill are set before
        // MoneyControl starts. Fly gives the bill a velocity, and the money is put away between
        // 1.9 and 2.1 s later, in line with resetTime 2.
        control.resetTime = 2f;
        control.bodies = new[] { Part("Bill", money.transform, 0f, 0f, typeof(Rigidbody2D)).GetComponent<Rigidbody2D>() };
        money.SetActive(true);
        Shoot(0f, 0f);

        money.SendMessage("Fly");
        Assert.NotEqual(Vector2.zero, control.bodies[0].velocity);
        EngineHost.Run(1.9f);
        Assert.True(money.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(money.activeSelf);
        AssertNoScriptErrors();
    }

    BattleBrosControl bros;
    GameObject bro;

    /// <summary>Battle Bros' channel with the running bro and the flag, played from its cartridge.</summary>
    void PlayBattleBros()
    {
        GameObject root = Inactive("BattleBros", typeof(BattleBrosControl));
        bros = root.GetComponent<BattleBrosControl>();
        bros.spikeClip = Clip("spike");
        bro = Part("Bro", root.transform, 0f, 0f, typeof(Animator), typeof(Rigidbody2D), typeof(Collider2D), typeof(BroCollision));
        bros.anim = bro.GetComponent<Animator>();
        BroCollision collision = bro.GetComponent<BroCollision>();
        // BroCollision reports what the bro meets to the channel's control.
        collision.broControl = bros;
        collision.fireWorks = Part("Fireworks", root.transform, 0f, 0f);
        collision.fireWorks.SetActive(false);
        collision.flagSolo = Part("FlagSolo", Part("Flag", root.transform, 0f, 0f, typeof(Animator)).transform, 0f, 0f);
        root.SetActive(true);
        BuildTelevision(bros);
        DropCartridge(ConsoleGames.BATTLEBROS);
    }

    /// <summary>A body on the course: a 2D collider under the channel.</summary>
    GameObject Body(string name, string tag, Transform parent = null)
    {
        // Bodies go under the channel unless a parent is given.
        GameObject go = Part(name, parent != null ? parent : bros.transform, 0f, 0f, typeof(Collider2D));
        go.tag = tag;
        return go;
    }

    /// <summary>A knight with its lance held out in front of it.</summary>
    GameObject Knight(out GameObject lance)
    {
        GameObject knight = Body("Knight", "knight");
        knight.AddComponent<Rigidbody2D>();
        knight.AddComponent<KnightHealth>();
        // The lance is a separate Untagged child body named image_lance with its own Lance
        // component, so touching it is handled apart from touching the knight.
        lance = Body("image_lance", "Untagged", knight.transform);
        lance.AddComponent<Lance>();
        return knight;
    }

    /// <summary>The bro runs into a trigger: the message the 2D engine sends.</summary>
    void Enters(GameObject other)
    {
        // SendMessage calls OnTriggerEnter2D on every component of the bro that has it,
        // BroCollision among them; the frame after lets the result show.
        bro.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
        Frames(1);
    }

    /// <summary>The bro bumps a solid body: the message the 2D engine sends.</summary>
    void Bumps(GameObject other)
    {
        // Collision2D.Create builds the contact with the given body.
        bro.SendMessage("OnCollisionEnter2D", Collision2D.Create(other));
        Frames(1);
    }

    [Fact]
    public void BroScoresOnKnightsLosesALifeOnALancePowersUpAndWinsAtTheFlag()
    {
        PlayBattleBros();
        GameObject knight = Knight(out GameObject lance);
        GameObject batteryHolder = Part("BatteryIcon", bros.transform, 0f, 0f, typeof(Image));
        batteryHolder.GetComponent<Image>().enabled = false;
        GameObject battery = Body("Battery", "battery", batteryHolder.transform);
        battery.AddComponent<Animation>().clip = AnimationClip.Create("spin", 1f);
        Assert.True(bros.anim.GetBool("Running"));

        // A knight is worth 100 points, and its lance costs one of three lives. The battery then
        // plays its spin and shows its icon; the next lance costs nothing, and the knight leaves
        // the course.
        Enters(knight);
        Assert.Equal(100, bros.score);
        Enters(lance);
        Assert.Equal(2, bros.lives);
        Bumps(battery);
        Assert.True(battery.GetComponent<Animation>().isPlaying);
        Assert.True(batteryHolder.GetComponent<Image>().enabled);
        Enters(lance);
        Assert.Equal(2, bros.lives);
        Assert.False(knight.activeInHierarchy);

        // The finish line sets off the fireworks, and a knight met after it scores nothing. 3.1 s
        // later the cartridge is credited and a new run is going.
        Enters(Body("FlagFinishLine", "Untagged"));
        Assert.True(bro.GetComponent<BroCollision>().fireWorks.activeSelf);
        Enters(Knight(out lance));
        Assert.Equal(100, bros.score);
        EngineHost.Run(3.1f);
        Assert.Equal(GameCartridge.BATTLEBROS, DuckSeasonManager.instance.gameCartridges);
        Assert.True(bros.gameIsPlaying);
        Assert.True(bros.anim.GetBool("Running"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void BroBumpingAKnightScoresAndKnocksItOffTheCourse()
    {
        PlayBattleBros();
        GameObject knight = Knight(out GameObject lance);
        // Bumping a knight scores the same 100 as running into it, without costing a life.
        Bumps(knight);
        Assert.Equal(100, bros.score);
        Assert.False(knight.activeInHierarchy);
        Assert.Equal(3, bros.lives);
        AssertNoScriptErrors();
    }

    [Fact]
    public void BroLosingHisLastLifeStopsTheRoundAndANewOneStartsThreeSecondsLater()
    {
        PlayBattleBros();
        GameObject knight = Knight(out GameObject lance);
        GameObject spike = Body("spike_Enemy", "Untagged");
        Bumps(knight);
        // Three spikes take all three lives and stop the run, and a knight met while stopped adds
        // nothing. After 3.1 s the run restarts at 0 points and 3 lives with the knight back, and
        // the cartridge is not credited.
        for (int i = 0; i < 3; i++)
            Enters(spike);
        Assert.Equal(0, bros.lives);
        Assert.False(bros.gameIsPlaying);
        Assert.False(bros.anim.GetBool("Running"));
        Enters(Knight(out lance));
        Assert.Equal(100, bros.score);

        EngineHost.Run(3.1f);
        Assert.True(bros.gameIsPlaying);
        Assert.Equal(0, bros.score);
        Assert.Equal(3, bros.lives);
        Assert.True(knight.activeInHierarchy);
        Assert.Equal(GameCartridge.NONE, DuckSeasonManager.instance.gameCartridges);
        AssertNoScriptErrors();
    }

    [Fact]
    public void BroPowerUpsWearOffAfterTenSeconds()
    {
        PlayBattleBros();
        Bumps(Body("Battery", "battery", Part("Icon", bros.transform, 0f, 0f, typeof(Image)).transform).AddComponent<Animation>().gameObject);
        Bumps(Body("reverse_Battery", "Untagged", Part("Icon2", bros.transform, 0f, 0f, typeof(Image)).transform).AddComponent<Animation>().gameObject);
        // After both the battery and the reverse battery, the animation runs at speed 2. A spike
        // met while powered is switched off instead of costing a life. Ten seconds later the speed
        // is back to 1, and a new spike costs one life.
        Assert.Equal(2f, bros.anim.speed);
        GameObject spike = Body("spike_Enemy", "Untagged");
        Enters(spike);
        Assert.False(spike.activeSelf);
        Assert.Equal(3, bros.lives);

        EngineHost.Run(10f);
        Assert.Equal(1f, bros.anim.speed);
        Enters(Body("spike_Enemy", "Untagged"));
        Assert.Equal(2, bros.lives);
        AssertNoScriptErrors();
    }

    [Fact]
    public void BroPassingTheSpikesPlaysTheirSound()
    {
        PlayBattleBros();
        Assert.False(bros.GetComponent<AudioSource>().isPlaying);
        // Passing spikeSoundTrig plays the spike clip on the channel's AudioSource.
        Enters(Body("spikeSoundTrig", "Untagged"));
        Assert.True(bros.GetComponent<AudioSource>().isPlaying);
        AssertNoScriptErrors();
    }
}
