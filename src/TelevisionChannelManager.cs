using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the television's channels and switches them: a channel's picture (the Renderers and
/// Canvases under it) is shown only while it is on, and every channel that is on is ticked each
/// FixedUpdate. Several can be on at once (a game and the light gun flash). The light gun's trigger
/// comes in through InputHairTrigger.
/// </summary>
public class TelevisionChannelManager : MonoBehaviour
{
    /// <summary>
    /// One entry per channel: the tape player, the dog's channels, the cartridge intro, the light
    /// gun flash, and one per console game the TV plays (Duck Season's is the main menu video).
    /// </summary>
    public enum Type
    {
        VIDEO,
        DOGDANCE,
        DOGDANCEOVERLAY,
        DOGCAM,
        GAMEINTRO,
        LIGHTGUN,
        DESSERTBOSS,
        SINATRA,
        HOVERJUNKERS,
        FINALFIESTA,
        BATTLEBROS,
        GHOULS,
        TRIPLETIGER,
        WHALING,
        PIZZABOY
    }

    public TelevisionChannel cVideos;
    public TelevisionChannel cDogDance;
    public TelevisionChannel cDogDanceOverlay;
    public TelevisionChannel cDogCam;
    public TelevisionChannel cGameIntro;
    public TelevisionChannel cLightgun;
    public TelevisionChannel cDessertBoss;
    public TelevisionChannel cSinatra;
    public TelevisionChannel cHoverJunkers;
    public TelevisionChannel cFinalFiesta;
    public TelevisionChannel cBattleBros;
    public TelevisionChannel cGhouls;
    public TelevisionChannel cTripleTiger;
    public TelevisionChannel cWhaling;
    public TelevisionChannel cPizzaBoy;

    static readonly Type[] allTypes = (Type[])System.Enum.GetValues(typeof(Type));

    Coroutine flashCoroutine;

    void Awake()
    {
        // Every channel starts off; a scene may leave their pictures showing.
        foreach (Type type in allTypes)
        {
            TelevisionChannel channel = GetChannel(type);
            if (channel != null && !channel.isTurnedOn)
            {
                Show(channel, false);
            }
        }
    }

    void FixedUpdate()
    {
        foreach (Type type in allTypes)
        {
            TelevisionChannel channel = GetChannel(type);
            if (channel != null && channel.isTurnedOn)
            {
                channel.OnFixedTick();
            }
        }
    }

    /// <summary>
    /// Shows the channel and starts it. Turning on a channel that is already on starts it again.
    /// A channel the scene does not have is ignored.
    /// </summary>
    public void TurnOn(Type type)
    {
        TelevisionChannel channel = GetChannel(type);
        if (channel == null)
        {
            return;
        }
        Show(channel, true);
        channel.isTurnedOn = true;
        channel.OnTurnedOn();
    }

    public void TurnOff(Type type)
    {
        TelevisionChannel channel = GetChannel(type);
        if (channel == null || !channel.isTurnedOn)
        {
            return;
        }
        channel.isTurnedOn = false;
        channel.OnTurnedOff();
        Show(channel, false);
    }

    public void TurnOffAll()
    {
        if (flashCoroutine != null)
        {
            StopCoroutine(flashCoroutine);
            flashCoroutine = null;
        }
        foreach (Type type in allTypes)
        {
            TurnOff(type);
        }
    }

    /// <summary>
    /// A pull of the light gun's trigger at the screen: Sinatra's hero fires while a round is in
    /// play, and the screen gives the light gun flash unless a game in play has asked for the
    /// reduced state.
    /// </summary>
    public void InputHairTrigger()
    {
        SinatraControl sinatra = cSinatra as SinatraControl;
        if (sinatra != null && sinatra.isTurnedOn && sinatra.gameIsPlaying)
        {
            sinatra.FireBullet();
        }

        LightgunChannel lightgun = cLightgun as LightgunChannel;
        if (lightgun != null && !lightgun.reducedState)
        {
            if (flashCoroutine != null)
            {
                StopCoroutine(flashCoroutine);
            }
            flashCoroutine = StartCoroutine(CoFlash(lightgun.flashTime));
        }
    }

    IEnumerator CoFlash(float seconds)
    {
        TurnOn(Type.LIGHTGUN);
        yield return new WaitForSeconds(seconds);
        TurnOff(Type.LIGHTGUN);
        flashCoroutine = null;
    }

    TelevisionChannel GetChannel(Type type)
    {
        switch (type)
        {
            case Type.VIDEO: return cVideos;
            case Type.DOGDANCE: return cDogDance;
            case Type.DOGDANCEOVERLAY: return cDogDanceOverlay;
            case Type.DOGCAM: return cDogCam;
            case Type.GAMEINTRO: return cGameIntro;
            case Type.LIGHTGUN: return cLightgun;
            case Type.DESSERTBOSS: return cDessertBoss;
            case Type.SINATRA: return cSinatra;
            case Type.HOVERJUNKERS: return cHoverJunkers;
            case Type.FINALFIESTA: return cFinalFiesta;
            case Type.BATTLEBROS: return cBattleBros;
            case Type.GHOULS: return cGhouls;
            case Type.TRIPLETIGER: return cTripleTiger;
            case Type.WHALING: return cWhaling;
            case Type.PIZZABOY: return cPizzaBoy;
        }
        return null;
    }

    static void Show(TelevisionChannel channel, bool shown)
    {
        foreach (Renderer r in channel.GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = shown;
        }
        foreach (Canvas c in channel.GetComponentsInChildren<Canvas>(true))
        {
            c.enabled = shown;
        }
    }
}
