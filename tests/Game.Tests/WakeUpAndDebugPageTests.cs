using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valve.VR;
using Xunit;

/// <summary>J25, J10: the dream waking back to the living room; the developer and save-file pages of the VR menu.</summary>
public class WakeUpAndDebugPageTests : World
{
    // ---------------------------------------------------------------- J25 the dream wakes back to the room

    /// <summary>A fast ball (or named toy) flying through the kid's body.</summary>
    static void Throw(string name, Vector3 at)
    {
        GameObject thing = new GameObject(name);
        thing.transform.position = at + Vector3.left * 0.5f;
        thing.AddComponent<SphereCollider>().radius = 0.05f;
        Rigidbody body = thing.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = Vector3.right * 4f;
        EngineHost.Run(0.3f);
        Object.Destroy(thing);
    }

    /// <summary>The first load of the living room: the desktop player, the dream, the sleeping kid with its hit box and wake-up.</summary>
    DreamControl Dream(out GameObject kid, out LR_PlayerControl player)
    {
        DuckSeasonManager.isSceneLoadingComplete = true;
        Scenes.Manager();
        player = DesktopRoom.Player(out _, out HandGrabber hand);
        GameObject go = Inactive("DreamControl", typeof(DreamControl));
        DreamControl dream = go.GetComponent<DreamControl>();
        dream.DreamObjects = new GameObject("Dream");
        dream.NonDreamObjects = new GameObject("Room");
        dream.KidObject = kid = new GameObject("Kid");
        dream.KidAnimator = kid.AddComponent<Animator>();
        dream.KidAnimator.SetBool("Asleep", true);
        dream.KidPuppet = new GameObject("KidPuppet").AddComponent<RootMotion.Dynamics.PuppetMaster>();
        dream.PlayerRig = new GameObject("PlayerRig");
        dream.PC_PlayerRig = player.gameObject;
        dream.playerWallTransform = new GameObject("Wall").transform;
        dream.playerWallTransform.position = new Vector3(-3f, 1f, 0f);
        dream.playerCenterRoom = new GameObject("Center").transform;
        dream.playerCenterRoom.position = new Vector3(0.5f, 0f, 2f);
        dream.throwTarget = new GameObject("ThrowTarget");
        dream.LightGun = Object.FindObjectOfType<LightgunFPS>();
        dream.handGrabber = hand;
        dream.TVAudio = Inactive("TV", typeof(TelevisionAudioActor)).GetComponent<TelevisionAudioActor>();
        dream.TVAudio.enabled = false;
        dream.audiosrc = go.AddComponent<AudioSource>();
        dream.dreamMixer = new UnityEngine.Audio.AudioMixerSnapshot();
        dream.realMixer = new UnityEngine.Audio.AudioMixerSnapshot();
        dream.vhsInput = Inactive("VCR", typeof(VHSInputGrabber)).GetComponent<VHSInputGrabber>();
        dream.cartridgeInput = Object.FindObjectOfType<GameSystemCartridgeInput>();
        dream.ZzzParticles = new GameObject("Zzz").AddComponent<ParticleSystem>();
        dream.ZzzParticles.gameObject.AddComponent<AudioSource>();
        go.SetActive(true);
        kid.AddComponent<KidWakeup>();
        GameObject kidBody = Inactive("KidBody", typeof(BoxCollider), typeof(KidHit));
        kidBody.transform.position = new Vector3(0f, 1f, 5f);
        kidBody.GetComponent<KidHit>().dreamControl = dream;
        kidBody.SetActive(true);
        Frames(2);
        return dream;
    }

    [Fact]
    public void ThreeHitsWakeTheKidAndHisWakeUpEventBringsThePlayerBackToTheLivingRoom()
    {
        DreamControl dream = Dream(out GameObject kid, out LR_PlayerControl player);
        player.dreamSequence = true;
        Assert.Equal(new Vector3(-3f, 1f, 0f), player.transform.position);
        Vector3 kidAt = new Vector3(0f, 1f, 5f);
        EngineHost.Run(3f);
        Throw("ball", kidAt);
        EngineHost.Run(3f);
        Throw("ball", kidAt);
        EngineHost.Run(3f);
        Throw("ball", kidAt);
        Assert.False(dream.KidAnimator.GetBool("Asleep"));
        EngineHost.Run(1f);
        Assert.True(dream.TVAudio.enabled);

        // WakeTheFuckUp is an animation event of the kid's wake clip; the animator stand-in plays no clips, so it is sent by name.
        kid.SendMessage("WakeTheFuckUp");
        Frames(1);

        Assert.False(dream.DreamObjects.activeSelf);
        Assert.True(dream.NonDreamObjects.activeSelf);
        Assert.Equal(new Vector3(0.5f, 0f, 2f), player.transform.position);
        Assert.Equal(new Vector3(-0.127f, 0.321f, 1.116f), dream.throwTarget.transform.localPosition);
        Assert.Equal(LightgunFPS.FireMode.TELEVISION, dream.LightGun.fireMode);
        Assert.Equal("GunFollow", dream.LightGun.transform.parent.name);
        Assert.False(player.dreamSequence);
        Assert.True(Object.FindObjectOfType<KinematicCharacterController.KinematicCharacterMotor>().enabled);
        AssertNoScriptErrors();
    }
}
