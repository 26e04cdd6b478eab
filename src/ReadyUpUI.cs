/*
 * Exposes two TextMesh fields for goal text and defines no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ReadyUpUI : MonoBehaviour
{
	public TextMesh goalText;
	public TextMesh secondaryGoalText;
}
