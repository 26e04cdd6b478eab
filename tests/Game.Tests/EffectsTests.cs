/*
 * Tests the effect pool. CreatePool gives a pool whose only prefab is a half-second PEffect with a
 * particle-system child. One test shows a taken effect playing, then switched off and handed out
 * again after its length. The other shows the pool cloning its template once the buffer runs out,
 * and returning null for an unknown type name.
 */
using UnityEngine;
using Xunit;

/// <summary>J32: pooled effects.</summary>
public class EffectsTests : World
{
    ObjectPool CreatePool(out GameObject prefab)
    {
        prefab = EngineHost.CreatePrefab("Spark", typeof(PEffect));
        GameObject emitter = EngineHost.CreatePrefab("Emitter", typeof(ParticleSystem));
        emitter.transform.SetParent(prefab.transform, false);
        // Half a second, so the 0.4 s step leaves the effect active and the further 0.2 s (0.6 s
        // in all) carries it past its end.
        prefab.GetComponent<PEffect>().effectLength = 0.5f;
        GameObject poolObject = Inactive("Pool", typeof(ObjectPool));
        ObjectPool pool = poolObject.GetComponent<ObjectPool>();
        pool.objectPrefabs = new[] { prefab };
        // The pool is switched on only after objectPrefabs is set, so the list is in place when
        // its Awake runs.
        poolObject.SetActive(true);
        return pool;
    }

    [Fact]
    public void SpawnedEffectPlaysThenGoesBackToItsPool()
    {
        ObjectPool pool = CreatePool(out _);
        Effect spark = pool.GetObjectForType("Spark");
        Assert.True(spark.gameObject.activeInHierarchy);
        spark.StartEffect();
        Assert.True(spark.GetComponentInChildren<ParticleSystem>().isPlaying);

        EngineHost.Run(0.4f);
        Assert.True(spark.gameObject.activeSelf);
        EngineHost.Run(0.2f);

        Assert.False(spark.gameObject.activeSelf);
        Assert.Same(spark, pool.GetObjectForType("Spark"));
        AssertNoScriptErrors();
    }

    [Fact]
    public void EmptyPoolClonesItsTemplateAndUnknownTypeGivesNull()
    {
        ObjectPool pool = CreatePool(out GameObject prefab);
        // One more than the buffer, so the last take finds the buffer empty and must clone the
        // template. The HashSet count then proves that no instance was handed out twice.
        Effect[] taken = new Effect[ObjectPool.defaultBufferAmount + 1];
        for (int i = 0; i < taken.Length; i++)
            taken[i] = pool.GetObjectForType("Spark");

        Assert.Equal(taken.Length, new System.Collections.Generic.HashSet<Effect>(taken).Count);
        Assert.DoesNotContain(prefab.GetComponent<Effect>(), taken);
        Assert.Equal("Spark", taken[ObjectPool.defaultBufferAmount].name);
        Assert.Null(pool.GetObjectForType("Smoke"));
    }
}
