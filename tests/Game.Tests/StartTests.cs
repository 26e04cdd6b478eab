/*
 * Boots the game with no save file and follows it from the boot scene through the load screen to
 * the title scene, building each loaded scene's fade canvas and desktop player as the host loads
 * it, and checks the save is written on the way.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J1: the start, the splash and the title load.</summary>
public class StartTests : World
{
    /// <summary>The fade canvas a loading scene holds.</summary>
    static void PutCanvasInfo(LevelLoadCanvasInfo.LOADTYPE type)
    {
        LevelLoadCanvasInfo info = new GameObject("Canvas").AddComponent<LevelLoadCanvasInfo>();
        info.loadType = type;
        info.fadeImage = new GameObject("Fade").AddComponent<Image>();
        // The fade image starts inactive here, unlike the other tests' copies of this canvas.
        info.fadeImage.gameObject.SetActive(false);
        info.sliderDucks = new Image[10];
        for (int i = 0; i < info.sliderDucks.Length; i++)
            info.sliderDucks[i] = new GameObject("Duck" + i).AddComponent<Image>();
    }

    [Fact]
    public void StartWithoutSaveMakesOneAndLoadsTheTitleAfterTheSplash()
    {
        // Cleared first, so the last assertion shows that the title load itself set it.
        DuckSeasonManager.isSceneLoadingComplete = false;
        // Registered before booting, since the boot objects go on to load these scenes by
        // themselves.
        EngineHost.OnSceneLoad("LoadScreen", () => PutCanvasInfo(LevelLoadCanvasInfo.LOADTYPE.LOAD));
        EngineHost.OnSceneLoad("01_Title", () =>
        {
            PutCanvasInfo(LevelLoadCanvasInfo.LOADTYPE.TITLE);
            new GameObject("DesktopPlayer").AddComponent<FPS_PlayerInput>().enabled = false;
        });

        Boot.CreateBootObjects();
        Assert.True(DuckSeasonManager.isNewSaveFile);
        // At 7 s the splash still holds the boot scene; by 7.5 s the load screen is active and
        // playerInfo.dat exists in dataPath.
        EngineHost.Run(7f);
        Assert.Equal("Boot", SceneManager.GetActiveScene().name);

        EngineHost.Run(0.5f);
        Assert.Equal("LoadScreen", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(Path.Combine(dataPath, "playerInfo.dat")));

        EngineHost.Run(4f);
        Assert.Equal("01_Title", SceneManager.GetActiveScene().name);
        Assert.True(DuckSeasonManager.isSceneLoadingComplete);
        AssertNoScriptErrors();
    }
}
