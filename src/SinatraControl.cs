/*
 * Runs a side-scrolling light-gun shooter on a television channel, moving through title, play,
 * victory and defeat screens. Turning the channel on, or the reset that follows each game over,
 * returns every actor to its start. Input handlers such as StartGamePress, LeftClick, RightClick
 * and FireBullet start coroutines that scroll the background, raise the level and fire bursts.
 * OnFixedTick moves the player after the cursor. Shared flags such as gameIsPlaying, canShoot,
 * bossFight and resetting decide which of these actions take effect at any moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// The health, enemy, boss, bandit and truck objects are reached only through the fields below, so
/// each must be assigned in the inspector or the methods that touch it throw.
/// </summary>
public class SinatraControl : TelevisionChannel
{
    /// <summary>
    /// Running count of enemy deaths since the last Reset; it is not cleared between levels, so it
    /// is compared against level itself.
    /// </summary>
    private int enemyDied;
    public bool gameIsPlaying;
    /// <summary>
    /// Counts screens scrolled through: 0 after Reset, raised by 1 at the start of each move, 4 on
    /// reaching the boss screen, then set to 5 by TriggerBossFight.
    /// </summary>
    public int level;
    
    [Header("HEALTH"),Space(10)]
    public SinatraHealth enemyAHealth;
    public SinatraHealth enemyBHealth;
    public SinatraHealth enemyCHealth;
    public SinatraHealth bossHealth;
    public SinatraHealth playerHealth;

    [Header("GOS")]
    public GameObject player;
    public GameObject[] currEnemies;
    public GameObject boss;
    
    public GameObject leftArrow;
    public GameObject rightArrow;
    public GameObject backgroundScroller;
    public GameObject groundCracks;
    public GameObject bossMover;
    public GameObject playerSplat;
    public GameObject truckSplat;
    public GameObject catTrigger;
    public Transform truckSplatParent;
    public GameObject vertLightning;
    public GameObject horizLightning;
    
    [Header("SPRITES"),Space(10)]
    public Sprite doubleNote_Sprite;
    public Sprite doubleNote_dead_Sprite;
    public Sprite singleNote_Sprite;
    public Sprite singleNote_dead_Sprite;

    public Sprite characterSprite;
    public Sprite characterSprite_fire;
    public Sprite enemySprite;
    public Sprite enemySprite_fire;
    public Sprite enemySprite_hit;

    [Header("AUDIO CLIPS"), Space(10)]
    public AudioClip loopClip;
    public AudioClip[] shootClip;
    public AudioClip hitClip;
    public AudioClip banditClip;
    public AudioClip splatClip;
    public AudioClip catClip;
    public AudioClip healthClip;
    public AudioClip newGameClip;
    public AudioClip winClip;
    public AudioClip loseClip;
    public AudioClip dodgeClip;
    public AudioClip coinClip;
    public AudioClip bossDeathclip;
    public AudioClip bossAttackClip;
    public AudioClip clickClip;
    public AudioClip[] thugClips;
    public AudioClip titleClip;
    public AudioClip truckClip;
    
    [Header("GUN LOGIC"),Space(10)]
    public int speed = 2;
    public bool enemyShoot;
    private int randNote;
    private int randEnemy;
    private int randPlayer;
    public int currBullet;
    public SinatraProjectile[] bullets;
    public GameObject gunTip;
    
    [Header("PLAYER MOVEMENT"),Space(10)]
    public Vector2 tempBackPos;
    public int spot;
    public float scrollSpeed = .1f;
    public GameObject cursor;
    public Sprite defaultCursorSprite;
    public Sprite crossHairSprite;
    public GameObject muzzleFlash;
    public Animator anim;
    public Transform[] hotSpot = new Transform[4];
    /// <summary>
    /// Frames of dodge movement left; shared by both dodge coroutines and set back to 100 only by
    /// Reset.
    /// </summary>
    public int dodgeTimer = 100;

    public LightgunChannel lightgunChannel;

    public bool resetting;
    public bool left;
    public bool right;
    public bool faceRight;
    public bool dodged;
    public bool bossFight;
    public bool canShoot;
    public bool banditTrig;

    public GameObject DodgeText;

    [Header("GAME STATE SCREENS")]
    public GameObject titleScreen;
    public GameObject gameScreen;
    public GameObject victoryScreen;
    public GameObject defeatScreen;

    public Animator banditoAnim;
    public Animator bossAnim;
    public Animator leftTruckAnim;
    public Animator rightTruckAnim;

    public override void OnTurnedOn()
    {
        base.OnTurnedOn();
        
        // Reset finishes with gameIsPlaying set to true, so it is set back to false after the call
        // to keep play from starting before StartGamePress.
        Reset();
        titleScreen.SetActive(true);
        victoryScreen.SetActive(false);
        defeatScreen.SetActive(false);
        gameIsPlaying = false;
    }

    public override void OnTurnedOff()
    {
        base.OnTurnedOff();
        
        gameScreen.SetActive(false);
        titleScreen.SetActive(true);
        victoryScreen.SetActive(false);
        defeatScreen.SetActive(false);
        gameIsPlaying = false;
        
        // This also stops a pending WaitForReset, so resetting is cleared here instead.
        StopAllCoroutines();
        resetting = false;
        
        StopAudio();

        if (lightgunChannel != null)
        {
            lightgunChannel.reducedState = false;
        }
    }

    /// <summary>
    /// Leaves the title screen for play; it shows both arrows so the player can choose the first
    /// direction.
    /// </summary>
    public void StartGamePress()
    {
        if (lightgunChannel != null)
        {
            lightgunChannel.reducedState = true;
        }

        titleScreen.SetActive(false);
        gameScreen.SetActive(true);
        gameIsPlaying = true;
        leftArrow.SetActive(true);
        rightArrow.SetActive(true);
        PlayAudioLoop(loopClip);
        PlayAudioOneShot(newGameClip);
    }

    /// <summary>
    /// Called with true for an enemy death and false for a player death. Because one enemy appears
    /// per level, the cumulative count equals level once the current enemy falls: a death at level
    /// 2 brings enemyDied from 1 to 2 and shows the arrows again.
    /// </summary>
    public void CheckWinner(bool enemy)
    {
        if (enemy)
        {
            enemyDied += 1;

            // At level 4 an enemy death ends the game as a win, and the gameIsPlaying check keeps
            // GameOver from running twice.
            if (level == 4)
            {
                //You won
                if (gameIsPlaying)
                {
                    GameOver(true);
                }

                return;
            }

            if (enemyDied == level) 
            {
                leftArrow.SetActive(true);
                rightArrow.SetActive(true);
            }

        }
        else
        {
            //You lost
            GameOver(false);
        }
    }

    /// <summary>
    /// Parents the boss mover to the game screen and places it at a fixed local spot. It then shows
    /// the dodge prompt, and the boss itself appears one second later.
    /// </summary>
    public void TriggerBossFight()
    {
        bossMover.transform.parent = gameScreen.transform;
        bossMover.transform.localPosition = new Vector2(0f, -50.3f);
        level = 5;
        DodgeText.SetActive(true);
        StartCoroutine(WaitForDodgeText());
    }

    private IEnumerator WaitForDodgeText()
    {
        yield return new WaitForSeconds(1f);
        boss.SetActive(true);
    }

    /// <summary>
    /// Decides the outcome of the boss's crush from the player's local x. For example, x = 60
    /// dodges right and x = -70 dodges left, while anything from -55 to 48 is crushed and cracks
    /// the ground either way.
    /// </summary>
    public void Crush()
    {
        Vector2 temp = player.transform.localPosition;
        if (temp.x > 48)
        {
            dodged = true;
            InitializeDodge(true);
        }
        if (temp.x < -55)
        {
            dodged = true;
            InitializeDodge(false);
        }
        if (!dodged)
        {
            canShoot = false;
            DodgeText.SetActive(false);
            playerSplat.SetActive(true);
            player.SetActive(false);
            PlayAudioOneShot(splatClip);
            print("boss crush player animation goes here, Cue up GameOver");
            // The check keeps a second crush from queuing another game over, because
            // CoWaitForGameOver clears gameIsPlaying at once.
            if (gameIsPlaying)
            {
                StartCoroutine(CoWaitForGameOver(false, 5));
            }
        }

        groundCracks.SetActive(true);
    }

    public void HitByTruck()
    {
        canShoot = false;
        // The splat is parented to the player only to place it at that offset. Setting
        // transform.parent keeps the world position, so after reparenting it stays where the
        // player stood.
        truckSplat.transform.parent = player.transform;
        truckSplat.transform.localPosition = (Vector2)new Vector2(-6f, -23.8f);
        truckSplat.transform.parent = truckSplatParent;
        truckSplat.SetActive(true);
        player.SetActive(false);
        PlayAudioOneShot(splatClip);
        StartCoroutine(CoWaitForGameOver(false, 1));
    }

    /// <summary>
    /// Clears gameIsPlaying before waiting, which freezes the player movement in OnFixedTick and
    /// blocks other game-over paths during the delay.
    /// </summary>
    public IEnumerator CoWaitForGameOver(bool win, int seconds)
    {
        gameIsPlaying = false;
        yield return new WaitForSeconds(seconds);
        GameOver(win);
    }

    // Pass in right side of screen. false = left side
    public void InitializeDodge(bool right)
    {
        canShoot = false;
        DodgeText.SetActive(false);
        print("player dodged");
        anim.SetTrigger("tumble");
        bossFight = true;
        if (right)
        {
            StartCoroutine(PlayerDodgeRight());
        }
        else
        {
            StartCoroutine(PlayerDodgeLeft());
        }
    }

    private IEnumerator PlayerDodgeRight()
    {

        PlayAudioOneShot(dodgeClip);
        
        // Steps at most 0.01 world units per frame toward hotSpot[1] for as many frames as
        // dodgeTimer holds, so a full timer covers up to 1 unit.
        while (dodgeTimer > 0)
        {
            dodgeTimer -= 1;
            player.transform.position = Vector3.MoveTowards(player.transform.position, hotSpot[1].position, .01f);
            yield return null;
        }
        canShoot = true;
    }

    private IEnumerator PlayerDodgeLeft()
    {
        PlayAudioOneShot(dodgeClip);

        // Same frame-limited slide as the right dodge, aimed at hotSpot[0] instead.
        while (dodgeTimer > 0)
        {
            dodgeTimer -= 1;
            player.transform.position = Vector3.MoveTowards(player.transform.position, hotSpot[0].position, .01f);
            yield return null;
        }
        canShoot = true;

    }

    /// <summary>
    /// Each shot with canShoot set plays a random clip from shootClip, fires a three-bullet burst
    /// and shows the muzzle flash for half a second.
    /// </summary>
    public void FireBullet()
    {
        if (canShoot)
        {
            var index = UnityEngine.Random.Range(0, shootClip.Length);
            PlayAudioOneShot(shootClip[index]);
            muzzleFlash.SetActive(true);
            StartCoroutine(CoFireBurstShot());
            StartCoroutine(TurnOffFlash());
        }
    }

    /// <summary>
    /// Fires three pooled bullets 0.2 seconds apart, wrapping the index before each one. With five
    /// bullets and currBullet at 4, it fires 4, 0 and 1 and leaves currBullet at 2. faceRight is
    /// read at each shot, so a turn mid-burst changes later bullets.
    /// </summary>
    IEnumerator CoFireBurstShot()
    {

        if (currBullet > bullets.Length - 1)
        {
            currBullet = 0;
        }

        if (faceRight)
        {
            bullets[currBullet].flyRight = true;
        }
        else
        {
            bullets[currBullet].flyRight = false;
        }

        bullets[currBullet].transform.position = gunTip.transform.position;
        bullets[currBullet].gameObject.SetActive(true);
        // Each bullet gets its launch time here; the projectile's use of startTime is not in this
        // class.
        bullets[currBullet].startTime = Time.time;
        currBullet += 1;
        yield return new WaitForSeconds(.2f);
        if (currBullet > bullets.Length - 1)
        {
            currBullet = 0;
        }
        if (faceRight)
        {
            bullets[currBullet].flyRight = true;
        }
        else
        {
            bullets[currBullet].flyRight = false;
        }
        bullets[currBullet].transform.position = gunTip.transform.position;
        bullets[currBullet].gameObject.SetActive(true);
        bullets[currBullet].startTime = Time.time;
        currBullet += 1;
        yield return new WaitForSeconds(.2f);
        if (currBullet > bullets.Length - 1)
        {
            currBullet = 0;
        }
        if (faceRight)
        {
            bullets[currBullet].flyRight = true;
        }
        else
        {
            bullets[currBullet].flyRight = false;
        }
        bullets[currBullet].transform.position = gunTip.transform.position;
        bullets[currBullet].gameObject.SetActive(true);
        bullets[currBullet].startTime = Time.time;
        currBullet += 1;
    }

    IEnumerator TurnOffFlash()
    {
        yield return new WaitForSeconds(.5f);
        muzzleFlash.SetActive(false);
    }

    /// <summary>
    /// Returns to the title screen without resetting the actors; Reset does that after a game over.
    /// </summary>
    public void StartNewGame()
    {
        titleScreen.SetActive(true);
        victoryScreen.SetActive(false);
        defeatScreen.SetActive(false);
        gameIsPlaying = false;
    }

    /// <summary>
    /// Moving left drives the right truck animation and re-arms the cat trigger for the next
    /// screen.
    /// </summary>
    public void LeftClick()
    {
        PlayAudioOneShot(truckClip);
        rightTruckAnim.SetTrigger("driveBy");
        anim.SetBool("moving", true);
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        StartCoroutine(CoMoveLeft());
        // Bullets still in flight are hidden so none carry over into the scroll.
        TurnOffBullets();
        catTrigger.SetActive(true);
        
    }

    public void RightClick()
    {
        PlayAudioOneShot(truckClip);
        leftTruckAnim.SetTrigger("driveBy");
        anim.SetBool("moving", true);
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
        StartCoroutine(CoMoveRight());
        TurnOffBullets();
        catTrigger.SetActive(true);
    }

    public void TurnOffBullets()
    {
        for (int i = 0; i < bullets.Length; i++)
        {
            bullets[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The loop runs once, for index level - 1, so level 1 wakes currEnemies[0] with thugClips[0].
    /// Both arrays need at least as many entries as the highest level that reaches this call.
    /// </summary>
    public void EnableEnemies()
    {
        if (gameIsPlaying && level > 0)
        {
            for (int i = level - 1; i < level; i++)
            {
                PlayAudioOneShot(thugClips[i]);
                currEnemies[i].SetActive(true);
                currEnemies[i].GetComponent<SinatraEnemyControl>().Walk();
                currEnemies[i].GetComponent<SinatraEnemyControl>().Attack();
            }
        }
    }

    public void TriggerLightning(bool vertical)
    {
        if (vertical)
        {
            vertLightning.SetActive(true);
        }
        else
        {
            horizLightning.SetActive(true);
        }
    }

    /// <summary>
    /// Outside the boss fight the player tracks the cursor on each axis only while the cursor is
    /// strictly inside the play box, y in (-65, 20) and x in (-110, 110). Otherwise that axis keeps
    /// its last value, and facing follows the sign of the cursor's x.
    /// </summary>
    public override void OnFixedTick()
    {
        if (gameIsPlaying)
        {
            if (!bossFight)
            {
                tempBackPos = backgroundScroller.transform.localPosition;
                if (cursor.transform.localPosition.x > 0)
                {
                    faceRight = true;
                    player.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    faceRight = false;
                    player.transform.localScale = new Vector3(-1, 1, 1);
                }

                Vector2 tempPlayer = player.transform.localPosition;
                Vector2 tempCursor = cursor.transform.localPosition;
                if (tempCursor.y > -65f && tempCursor.y < 20f)
                {
                    tempPlayer.y = tempCursor.y;
                }
                if (tempCursor.x > -110f && tempCursor.x < 110f)
                {
                    tempPlayer.x = tempCursor.x;
                }
                player.transform.localPosition = tempPlayer;
            }

            // During the boss fight the player is held to the side they dodged to: x in (60, 110)
            // when right of zero, and (-110, -60) otherwise. Facing is decided relative to the
            // player, so a player at 80 with the cursor at 30 stays at 80 and faces left.
            if (bossFight)
            {
                Vector2 tempPlayer = player.transform.localPosition;
                Vector2 tempCursor = cursor.transform.localPosition;
                if (tempCursor.y > -65f && tempCursor.y < 20f)
                {
                    tempPlayer.y = tempCursor.y;
                }
                if (tempPlayer.x > 0f)
                {
                    if (tempCursor.x > 60f && tempCursor.x < 110f)
                    {
                        tempPlayer.x = tempCursor.x;
                    }
                }
                else
                {
                    if (tempCursor.x > -110f && tempCursor.x < -60f)
                    {
                        tempPlayer.x = tempCursor.x;
                    }
                }
                
                player.transform.localPosition = tempPlayer;

                if (tempCursor.x > tempPlayer.x)
                {
                    faceRight = true;
                    player.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    faceRight = false;
                    player.transform.localScale = new Vector3(-1, 1, 1);
                }
            }
        }
    }

    /// <summary>
    /// Raises the level, then scrolls the background right by scrollSpeed per frame until x reaches
    /// 252 times the new level. At level 1 with speed 0.1 from x = 0, that takes about 2520 frames.
    /// </summary>
    IEnumerator CoMoveLeft()
    {
        canShoot = false;
        level += 1;

        //Face player left
        Vector2 tempScale = player.transform.localScale;
        tempScale.x = -1;
        player.transform.localScale = tempScale;

        // tempBackPos starts from the last value OnFixedTick stored, so a move that follows one in
        // the other direction travels the full gap. For example, going from x = 252 toward -504
        // covers 756 units.
        while (tempBackPos.x < (252 * level))
        {
            tempBackPos.x += scrollSpeed;
            backgroundScroller.transform.localPosition = tempBackPos;
            yield return null;
        }

        leftArrow.SetActive(false);
        rightArrow.SetActive(false);

        PlayAudioOneShot(clickClip);

        // Reaching level 4 starts the boss fight in place of a normal enemy.
        if (level == 4)
        {
            TriggerBossFight();
        }
        else
        {
            EnableEnemies();
        }


        // Shooting returns only if the player survived the scroll.
        if (!playerHealth.dead)
        {
            canShoot = true;
        }

    }

    /// <summary>
    /// Mirror of CoMoveLeft: it scrolls toward -252 times the level, so level 2 stops at x = -504
    /// or below.
    /// </summary>
    IEnumerator CoMoveRight()
    {
        canShoot = false;
        level += 1;

        //Face player right
        Vector2 tempScale = player.transform.localScale;
        tempScale.x = 1;
        player.transform.localScale = tempScale;

        while (tempBackPos.x > (-252 * level))
        {
            tempBackPos.x -= scrollSpeed;
            backgroundScroller.transform.localPosition = tempBackPos;
            yield return null;
        }

        rightArrow.SetActive(false);

        PlayAudioOneShot(clickClip);

        print("entering fight state, Move enemies into position");

        if (level == 4)
        {
            TriggerBossFight();
        }
        else
        {
            EnableEnemies();
        }

        if (!playerHealth.dead)
        {
            canShoot = true;
        }
    }

    /// <summary>
    /// Runs the bandit left by 0.75 units per frame until x reaches -1165, then hides it. From the
    /// reset position of -213 that takes about 1270 frames. banditTrig is true only while it runs.
    /// </summary>
    public IEnumerator TriggerBandit()
    {
        banditTrig = true;
        banditoAnim.SetBool("run", true);
        Vector2 banditPos = banditoAnim.gameObject.transform.localPosition;
        PlayAudioOneShot(banditClip);
        while (banditPos.x > -1165)
        {
            banditPos.x -= .75f;
            banditoAnim.gameObject.transform.localPosition = banditPos;
            yield return null;
        }
        banditoAnim.gameObject.SetActive(false);

        banditTrig = false;
    }

    /// <summary>
    /// Records a completed game with the shared manager only on a win. Either way it shows the
    /// result screen.
    /// </summary>
    public void GameOver(bool win)
    {
        canShoot = false;
        gameIsPlaying = false;
        if (win)
        {
            DuckSeasonManager.instance.CompleteGameCartridge(GameCartridge.SINATRA);
            
            PlayAudioOneShot(winClip);
            victoryScreen.SetActive(true);
        }
        else
        {
            PlayAudioOneShot(loseClip);
            defeatScreen.SetActive(true);
        }

        // The resetting flag keeps repeated game-over calls from queuing more than one reset.
        if (!resetting)
        {
            StartCoroutine(WaitForReset());
        }
    }

    /// <summary>
    /// Holds the result screen for three seconds before Reset returns the game to the title.
    /// </summary>
    IEnumerator WaitForReset()
    {
        resetting = true;
        yield return new WaitForSeconds(3f);
        resetting = false;
        Reset();
    }

    /// <summary>
    /// Restores every actor, flag and counter to the state of a fresh game and shows the title
    /// screen. Each enemy is reset if it carries a SinatraEnemyControl and then hidden until
    /// EnableEnemies wakes it.
    /// </summary>
    void Reset()
    {
        backgroundScroller.transform.localPosition = new Vector2(0, -30f);
        StopAudio();
        level = 0;
        enemyDied = 0;
        titleScreen.SetActive(true);
        PlayAudioOneShot(titleClip);
        victoryScreen.SetActive(false);
        defeatScreen.SetActive(false);
        gameIsPlaying = false;
        playerHealth.Reset();
        player.SetActive(true);
        playerSplat.SetActive(false);
        enemyAHealth.Reset();
        enemyBHealth.Reset();
        enemyCHealth.Reset();
        dodged = false;
        bossFight = false;
        bossAnim.SetTrigger("reset");
        bossAnim.gameObject.SetActive(false);
        bossHealth.Reset();
        bossHealth.bossCollider.enabled = true;
        // Refills the dodge counter that both dodge coroutines drain.
        dodgeTimer = 100;
        DodgeText.SetActive(false);
        groundCracks.SetActive(false);
        playerSplat.SetActive(false);
        truckSplat.SetActive(false);
        banditoAnim.gameObject.SetActive(true);
        banditoAnim.gameObject.transform.localPosition = (Vector2)new Vector2(-213f, 41.3f);
        banditoAnim.SetBool("run", false);
        catTrigger.SetActive(true);

        for (int i = 0; i < currEnemies.Length; i++)
        {
            if (currEnemies[i].GetComponent<SinatraEnemyControl>() != null)
            {
                currEnemies[i].GetComponent<SinatraEnemyControl>().Reset();
            }
            currEnemies[i].SetActive(false);
        }

        // Ends with shooting and play enabled; callers that must stay on the title, such as
        // OnTurnedOn, clear gameIsPlaying afterwards.
        canShoot = true;
        gameIsPlaying = true;
    }
}
