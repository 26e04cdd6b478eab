// Stand-in for the SteamManager script that comes with Steamworks.NET (global namespace): starts the local
// Steam client and runs its callbacks every frame. src/ reads only SteamManager.Initialized.
using System.Runtime.CompilerServices;
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_Instance;

    private bool m_bInitialized;

    // True once the Steam client has started. The first read creates the manager's object, which
    // persists across scenes.
    public static bool Initialized
    {
        get { return Instance.m_bInitialized; }
    }

    private static SteamManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                new GameObject("SteamManager").AddComponent<SteamManager>();
            }
            return s_Instance;
        }
    }

    // A host reset drops every object and starts a fresh player: the Steam client starts afresh too.
    [ModuleInitializer]
    internal static void HookHostReset()
    {
        EngineHost.ResetHooks += () =>
        {
            s_Instance = null;
            SteamAPI.Reset();
        };
    }

    void Awake()
    {
        if (s_Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        s_Instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    void Update()
    {
        if (m_bInitialized)
        {
            SteamAPI.RunCallbacks();
        }
    }
}
