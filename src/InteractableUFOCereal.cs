/*
 * Lets a cereal box take part in the deluxe secret ending. It appears and falls under physics only
 * when the manager reports beyondDuckSeason; otherwise Start disables it. Each collision plays an
 * impact sound scaled by speed, then records what it touched by object name. Game cartridges set
 * flags on the DuckSeasonManager singleton, while the banana and the five cards set fields on this
 * component. After each collision, CHECKCARDS turns on the blaster particles and the canNecrod and
 * canTeleport flags only when all fifteen items are recorded, and CHECKGOLDSTARS shows one gold
 * star per item. Touching the object named Necronomicon while canNecrod is set loads the secret
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

public class InteractableUFOCereal: HandGrabbable {

    public GameObject particleBlaster;
    public GameObject particleLightning;

    /// <summary>
    /// Set by Start from beyondDuckSeason; true leaves the body dynamic and the object active.
    /// </summary>
    [HideInInspector]
    public bool shouldLive;
    /// <summary>
    /// Written only by CHECKCARDS; true while all fifteen items are recorded.
    /// </summary>
    [HideInInspector]
    public bool canNecrod;
    /// <summary>
    /// Set on a Necronomicon hit while canNecrod holds; nothing in this class clears it.
    /// </summary>
    [HideInInspector]
    public bool necrod;
    /// <summary>
    /// Written by CHECKCARDS together with canNecrod, and read by CHECKGOLDSTARS to show the
    /// lightning particles.
    /// </summary>
    [HideInInspector]
    public bool canTeleport;

    /// <summary>
    /// These item flags live on this component, unlike the cartridge flags on DuckSeasonManager, so
    /// they start false each time the component is created.
    /// </summary>
    bool can_banana;
    bool card_Monkey;
    bool card_EternalFlame;
    bool card_Entity;
    bool card_Cursed;
    bool card_Cat;

    /// <summary>
    /// Needs at least fifteen entries: indices 0 to 8 follow the nine cartridges, 9 to 13 the
    /// cards, and 14 the banana.
    /// </summary>
    public GameObject[] goldStars;

    void Start()
    {
        particleBlaster.SetActive(false);
        particleLightning.SetActive(false);

        shouldLive = false;
        if (DuckSeasonManager.instance.beyondDuckSeason)
        {
            shouldLive = true;
        }

        if (shouldLive)
        {
            myRigidbody.isKinematic = false;
            myRigidbody.useGravity = true;
            state = states.ENABLE;

        }
        else
        {
            myRigidbody.isKinematic = true;
            myRigidbody.useGravity = false;
            state = states.DISABLE;
            shouldLive = false;
            // Deactivating the object here does not stop Start, so the star and card checks below
            // still run in both branches.
            gameObject.SetActive(false);

        }
        // Stars are refreshed before the card check here, so the lightning shows the canTeleport
        // value held before CHECKCARDS runs; after a collision the order is reversed.
        CHECKGOLDSTARS();
        CHECKCARDS();
    }

    void OnCollisionEnter(Collision col)
    {
        ThrowAudio(col);


        // Reads canNecrod as the previous collision left it, because this hit's own CHECKCARDS
        // runs only at the end of the method.
        if (col.gameObject.name == "Necronomicon" && canNecrod == true)
        {
            necrod = true;
            LOADSECRETFINALSCENE();
        }

        lastObjectCollision = col.gameObject.name;

        DuckSeasonManager dsPrivInst = DuckSeasonManager.instance;
        // Matching is by exact GameObject name, so an object whose name differs, such as an
        // instantiated copy with the "(Clone)" suffix Unity adds, is not counted.
        switch (lastObjectCollision)
        {
            case "interactable_gameCartridge_BattleBros":
                //deluxe secret ending
                dsPrivInst.bds_battleBros = true;
                break;
            case "interactable_gameCartridge_DessertBoss":
                //deluxe secret ending
                dsPrivInst.bds_dessertBoss = true;
                break;
            case "interactable_gameCartridge_FinalFiesta":
                //deluxe secret ending
                dsPrivInst.bds_finalFiesta = true;
                break;
            case "interactable_gameCartridge_Ghouls":
                //deluxe secret ending
                dsPrivInst.bds_ghouls = true;
                break;
            case "interactable_gameCartridge_HoverJunkers":
                //deluxe secret ending
                dsPrivInst.bds_hoverJunkers = true;
                break;
            case "interactable_gameCartridge_PizzaBoy":
                //deluxe secret ending
                dsPrivInst.bds_pizzaBoy = true;
                break;
            case "interactable_gameCartridge_Sinatra":
                //deluxe secret ending
                dsPrivInst.bds_sinatra = true;
                break;
            case "interactable_gameCartridge_TripleTiger":
                //deluxe secret ending
                dsPrivInst.bds_tripleTiger = true;
                break;
            case "interactable_gameCartridge_Whaling":
                //deluxe secret ending
                dsPrivInst.bds_whales = true;
                break;

            case "interactable_banana":
                //deluxe secret ending
                can_banana = true;
                break;

            case "prop_card_Cat":
                //deluxe secret ending
                card_Cat = true;
                break;

            case "prop_card_CursedGame":
                //deluxe secret ending
                card_Cursed = true;
                break;

            case "prop_card_Entity":
                //deluxe secret ending
                card_Entity = true;
                break;

            case "prop_card_EternalFlame":
                //deluxe secret ending
                card_EternalFlame = true;
                break;

            case "prop_card_Monkey":
                //deluxe secret ending
                card_Monkey = true;
                break;

            default:
                break;
        }

        // Cards are checked before the stars so the lightning in CHECKGOLDSTARS reads the updated
        // canTeleport.
        CHECKCARDS();
        CHECKGOLDSTARS();
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "Necronomicon" && canNecrod == true)
        {
        }
    }

    private void ThrowAudio(Collision col)
    {
        lastObjectCollision = col.gameObject.name;
        wasThrown = false;
        // Contacts at 1 unit/s or slower make no sound. Volume grows linearly: a 5 unit/s hit
        // gives 5 × 0.16 + 0.2 = 1.0, and a 2 unit/s hit gives 0.52.
        if (col.relativeVelocity.magnitude > 1f)
        {
            float magnitude = col.relativeVelocity.magnitude;
            float hitVolume = (magnitude * 0.16f + 0.2f);
            // Only the wall tag gets the wall clips and distances; carpet and every other tag use
            // the floor set.
            switch (col.gameObject.tag)
            {
                case "carpet":
                    {
                        // The distance range is set only when an AudioSource exists, but
                        // PlayRandomAudio is still called either way.
                        if (this.myAudioSource != null)
                        {
                            myAudioSource.minDistance = floorHitSoundMinDistance;
                            myAudioSource.maxDistance = floorHitSoundMaxDistance;
                        }
                        PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, hitVolume, false);
                        break;
                    }
                case "wall":
                    {
                        if (this.myAudioSource != null)
                        {
                            myAudioSource.minDistance = wallHitSoundMinDistance;
                            myAudioSource.maxDistance = wallHitSoundMaxDistance;
                        }
                        PlayRandomAudio(wallHitAudioClips, wallHitMixerGroup, hitVolume, false);
                        break;
                    }
                default:
                    {
                        if (this.myAudioSource != null)
                        {
                            myAudioSource.minDistance = floorHitSoundMinDistance;
                            myAudioSource.maxDistance = floorHitSoundMaxDistance;
                        }
                        PlayRandomAudio(floorHitAudioClips, floorHitMixerGroup, hitVolume, false);
                        break;
                    }
            }
        }
    }

    void CHECKGOLDSTARS()
    {
        //deluxe secret ending
        DuckSeasonManager dsPrivInst = DuckSeasonManager.instance;
        // Each star is set on or off on every call, so a flag that turns false hides its star
        // again.
        goldStars[0].SetActive(dsPrivInst.bds_battleBros);
        goldStars[1].SetActive(dsPrivInst.bds_dessertBoss);
        goldStars[2].SetActive(dsPrivInst.bds_finalFiesta);
        goldStars[3].SetActive(dsPrivInst.bds_ghouls);
        goldStars[4].SetActive(dsPrivInst.bds_hoverJunkers);
        goldStars[5].SetActive(dsPrivInst.bds_pizzaBoy);
        goldStars[6].SetActive(dsPrivInst.bds_sinatra);
        goldStars[7].SetActive(dsPrivInst.bds_tripleTiger);
        goldStars[8].SetActive(dsPrivInst.bds_whales);
        goldStars[9].SetActive(card_Cat);
        goldStars[10].SetActive(card_Cursed);
        goldStars[11].SetActive(card_Entity);
        goldStars[12].SetActive(card_EternalFlame);
        goldStars[13].SetActive(card_Monkey);
        goldStars[14].SetActive(can_banana);
        particleLightning.SetActive(canTeleport);
    }

    void CHECKCARDS()
    {
        //deluxe secret ending
        DuckSeasonManager dsPrivInst = DuckSeasonManager.instance;
        // All fifteen must hold. If any one is missing, the else branch runs, which switches the
        // blaster off and clears both flags even if they were set before.
        if (dsPrivInst.bds_tripleTiger &&
             dsPrivInst.bds_pizzaBoy &&
             dsPrivInst.bds_dessertBoss &&
             dsPrivInst.bds_ghouls &&
             dsPrivInst.bds_hoverJunkers &&
             dsPrivInst.bds_whales &&
             dsPrivInst.bds_battleBros &&
             dsPrivInst.bds_sinatra &&
             dsPrivInst.bds_finalFiesta &&
             can_banana &&
             card_Cat &&
             card_Cursed &&
             card_Entity &&
             card_EternalFlame &&
             card_Monkey)
        {
            //all have been collected
            particleBlaster.SetActive(true);
            canNecrod = true;
            canTeleport = true;
        }
        else
        {
            particleBlaster.SetActive(false);
            canNecrod = false;
            canTeleport = false;
        }
    }

    void LOADSECRETFINALSCENE()
    {
        // Both flags are checked again here, so the scene loads only if necrod was set while
        // canNecrod held.
        if(necrod == true && canNecrod == true)
        {
            // The scene load is requested before bds_monkeyDomain is set on the manager.
            DuckSeasonManager.instance.LoadSecretMonkeyRealm();
            DuckSeasonManager.instance.bds_monkeyDomain = true;
        }
    }
}
