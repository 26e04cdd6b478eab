using UnityEngine;

/// <summary>
/// Runs the whole game at quarter speed as long as this object exists. Time.timeScale also affects
/// physics and WaitForSeconds.
/// </summary>
public class TimeManip : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Time.timeScale = 0.25f;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
