/*
 * An empty state machine behaviour that declares no members.
 */
using UnityEngine;

public class QuackAnimSystem : StateMachineBehaviour {
}
