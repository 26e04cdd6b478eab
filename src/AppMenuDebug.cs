/*
 * Declares an AppMenuButton subclass that adds nothing to its base.
 */
using UnityEngine;

public class AppMenuDebug : AppMenuButton {
}
