/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.Video;


public class GameConsoleEvents : MonoBehaviour
{

}
