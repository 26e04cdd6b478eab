/*
 * Holds inspector-set references for a boss duck attack: a duck prefab, spawn points, pooled ducks
 * and the boss dog.
 */
using UnityEngine;
using Valve.VR;

public class DuckBoss : MonoBehaviour
{

    public int difficultySetting;
    public GameObject duckSmashPrefab;
    public Transform[] duckSmashSpawns;
    public GameObject duckInstance;
    public NPC_Control_Dog_Gameworld_Boss dogBoss;
    public GameObject[] pooledDucks;
    public int currDuck;
    public float duckSpeed;
    public int rand;

    public void SummonBossDucks()
    {
    }


}
