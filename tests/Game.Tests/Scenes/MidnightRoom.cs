using SWS;
using UnityEngine;

/// <summary>The midnight living room's dog fight (J26): the dog, its paths and spots, and its death effects.</summary>
public static class MidnightRoom
{
    static GameObject Child(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>Forgets the last fight's directors and lets the gaze director follow the player's head.</summary>
    public static void Gaze(Transform head)
    {
        DogFightDirector.instance = null;
        Director.instance = null;
        Director.actors = null;
        GameObject gaze = Scenes.Inactive("Director", typeof(Director));
        gaze.GetComponent<Director>().hmdTrackedObject = head;
        gaze.SetActive(true);
    }

    /// <summary>A path through waypoints at the given points.</summary>
    public static PathManager Path(string name, params Vector3[] points)
    {
        PathManager path = Child(name).AddComponent<PathManager>();
        path.waypoints = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            path.waypoints[i] = Child(name + i).transform;
            path.waypoints[i].position = points[i];
        }
        return path;
    }

    /// <summary>A listening spot for a cue, always in focus, its volumes from silent to full.</summary>
    public static DogFightAudioActor Spot(DogFightDirector.SubjectiveCues cue, Vector3 position)
    {
        GameObject go = Scenes.Inactive(cue.ToString(), typeof(DogFightAudioActor));
        go.transform.position = position;
        DogFightAudioActor actor = go.GetComponent<DogFightAudioActor>();
        actor.subjectiveCue = cue;
        actor.baseSourceVolumeRange = new VolumeRange { min = 0f, max = 1f };
        actor.subjectiveSourceVolumeRange = new VolumeRange { min = 0f, max = 1f };
        actor.isFocusAlwaysActivated = true;
        go.SetActive(true);
        return actor;
    }

    /// <summary>
    /// The dog, inactive: its boss object with the puppet and the animated body, the knives, the garage door, the
    /// kitchen and the soft spook. The doll, the player and the paths are the caller's.
    /// </summary>
    public static NPC_Control_RealWorldBossDog Dog(out GameObject puppet, out GameObject animated)
    {
        GameObject dogGo = Scenes.Inactive("RealWorldDog", typeof(NPC_Control_RealWorldBossDog));
        NPC_Control_RealWorldBossDog dog = dogGo.GetComponent<NPC_Control_RealWorldBossDog>();
        dog.bossObject = Child("Boss", dogGo.transform);
        puppet = Child("Puppet", dog.bossObject.transform);
        puppet.AddComponent<RootMotion.Dynamics.PuppetMaster>();
        animated = Child("Animated", dog.bossObject.transform);
        animated.AddComponent<Animator>();
        animated.AddComponent<splineMove>();
        animated.AddComponent<AudioSource>();
        dog.HeadKnife = Child("HeadKnife");
        dog.HeldKnife = Child("HeldKnife");
        dog.animateDoor = Child("GarageDoor").AddComponent<Animation>();
        dog.animateKitchen = Child("Kitchen").AddComponent<Animation>();
        dog.SoftSpook = Child("SoftSpook").AddComponent<AudioSource>();
        return dog;
    }

    /// <summary>The dog's death effects, inactive and given to the director: pop, glow, the dog's materials, the doll's spine.</summary>
    public static DogDeathEffects DeathEffects(DogFightDirector director, GameObject doll)
    {
        GameObject death = Scenes.Inactive("DeathEffects", typeof(DogDeathEffects), typeof(SpringJoint));
        DogDeathEffects effects = death.GetComponent<DogDeathEffects>();
        effects.fadeTime = 1f;
        effects.PopEffects = Child("Pop");
        effects.ActiveEffects = Child("Active");
        effects.DogRenderer = Child("DogMesh").AddComponent<MeshRenderer>();
        effects.OutlineEffect = Child("Outline").AddComponent<MeshRenderer>();
        effects.DogRenderer.sharedMaterial = new Material(Shader.Find("Dog"));
        effects.OutlineEffect.sharedMaterial = new Material(Shader.Find("Dog"));
        effects.DogSpineJoint = doll.AddComponent<SpringJoint>();
        effects.DogObject = director.dogBoss.bossObject;
        effects.KillMusic = director.thingMusic;
        director.DeathEffects = effects;
        return effects;
    }
}
