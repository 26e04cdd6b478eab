using System.Collections;
using UnityEngine;

/// <summary>
/// The living-room television: routes what the console and the tape deck put in to its channels.
/// Its idle picture is the main menu, the default movie (or the game plus one once the save has a
/// trophy) looping on the video channel; a tape plays once through MovieManager by its tag and the
/// menu comes back when it ends or is ejected; a cartridge shows the intro channel and then its
/// game's channel (Duck Season's is the main menu) until it is ejected.
/// </summary>
public class Television : MonoBehaviour
{
    public TelevisionChannelManager cManager;

    public string defaultMovieTextureTag;
    public string gamePlusMovieTextureTag;

    VHSGrabbable playingTape;
    ConsoleGames playingGame = ConsoleGames.NONE;
    Coroutine cartridgeCoroutine;

    void Awake()
    {
        if (cManager == null)
        {
            cManager = GetComponentInChildren<TelevisionChannelManager>();
        }
    }

    void Start()
    {
        ShowMainMenu();
    }

    void Update()
    {
        // A tape that has played to its end gives the screen back to the menu.
        if (playingTape != null && !cManager.cVideos.isPlaying)
        {
            ShowMainMenu();
        }
    }

    public void ShowMainMenu()
    {
        Clear();
        PlayMenuVideo();
    }

    public void ShowDogCam()
    {
        Clear();
        cManager.TurnOn(TelevisionChannelManager.Type.DOGCAM);
    }

    public void HideDogCam()
    {
        cManager.TurnOff(TelevisionChannelManager.Type.DOGCAM);
    }

    /// <summary>
    /// Takes the screen from whatever shows and counts the tape as watched in the save.
    /// </summary>
    public void PlayVHSTape(VHSGrabbable tape)
    {
        Clear();
        playingTape = tape;
        PlayVideo(tape.movieTextureTag, false);
        DuckSeasonManager.instance.WatchVHS(tape.type);
    }

    /// <summary>
    /// Only a tape that is on the screen gives it back to the menu.
    /// </summary>
    public void EjectVHSTape()
    {
        if (playingTape == null)
        {
            return;
        }
        ShowMainMenu();
    }

    public void PlayGameCartridge(ConsoleGames game)
    {
        Clear();
        playingGame = game;
        cartridgeCoroutine = StartCoroutine(CoPlayGameCartridge(game));
    }

    /// <summary>
    /// Only a cartridge that is on the screen gives it back to the menu.
    /// </summary>
    public void EjectGame()
    {
        if (playingGame == ConsoleGames.NONE)
        {
            return;
        }
        ShowMainMenu();
    }

    public void ShowFinalFiesta()
    {
        Clear();
        cManager.TurnOn(TelevisionChannelManager.Type.FINALFIESTA);
    }

    /// <summary>
    /// The intro runs until its animation reports it complete, then the game's channel comes on.
    /// </summary>
    IEnumerator CoPlayGameCartridge(ConsoleGames game)
    {
        cManager.TurnOn(TelevisionChannelManager.Type.GAMEINTRO);
        while (cManager.cGameIntro != null && cManager.cGameIntro.isPlaying)
        {
            yield return null;
        }
        cManager.TurnOff(TelevisionChannelManager.Type.GAMEINTRO);
        cartridgeCoroutine = null;

        switch (game)
        {
            case ConsoleGames.DUCKSEASON:
                PlayMenuVideo();
                break;
            case ConsoleGames.DESSERTBOSS:
                cManager.TurnOn(TelevisionChannelManager.Type.DESSERTBOSS);
                break;
            case ConsoleGames.SINATRA:
                cManager.TurnOn(TelevisionChannelManager.Type.SINATRA);
                break;
            case ConsoleGames.HOVERJUNKERS:
                cManager.TurnOn(TelevisionChannelManager.Type.HOVERJUNKERS);
                break;
            case ConsoleGames.FINALFIESTA:
                cManager.TurnOn(TelevisionChannelManager.Type.FINALFIESTA);
                break;
            case ConsoleGames.BATTLEBROS:
                cManager.TurnOn(TelevisionChannelManager.Type.BATTLEBROS);
                break;
            case ConsoleGames.GHOULS:
                cManager.TurnOn(TelevisionChannelManager.Type.GHOULS);
                break;
            case ConsoleGames.TRIPLETIGER:
                cManager.TurnOn(TelevisionChannelManager.Type.TRIPLETIGER);
                break;
            case ConsoleGames.WHALING:
                cManager.TurnOn(TelevisionChannelManager.Type.WHALING);
                break;
            case ConsoleGames.PIZZABOY:
                cManager.TurnOn(TelevisionChannelManager.Type.PIZZABOY);
                break;
        }
    }

    void PlayMenuVideo()
    {
        string tag = DuckSeasonManager.instance.isGamePlus ? gamePlusMovieTextureTag : defaultMovieTextureTag;
        PlayVideo(tag, true);
    }

    void PlayVideo(string movieTextureTag, bool isSkippable)
    {
        VideoChannel video = (VideoChannel)cManager.cVideos;
        video.movieTextureTag = movieTextureTag;
        video.isSkippable = isSkippable;
        cManager.TurnOn(TelevisionChannelManager.Type.VIDEO);
    }

    /// <summary>
    /// Turns every channel off and forgets the tape or cartridge that was showing.
    /// </summary>
    void Clear()
    {
        if (cartridgeCoroutine != null)
        {
            StopCoroutine(cartridgeCoroutine);
            cartridgeCoroutine = null;
        }
        playingTape = null;
        playingGame = ConsoleGames.NONE;
        cManager.TurnOffAll();
    }
}
