/*
 * Resolves layer indices from layer names when the class is first used. NameToLayer returns -1 for
 * a name missing from the project's layer settings, so that field holds -1.
 */
using UnityEngine;

public static class Layers {
    public static int DEFAULT = LayerMask.NameToLayer("Default");
    public static int UI = LayerMask.NameToLayer("UI");
    public static int PLAYER = LayerMask.NameToLayer("player");
    public static int INTERACTABLE = LayerMask.NameToLayer("interactable");
    public static int ENEMY = LayerMask.NameToLayer("enemy");
    public static int WEAPON = LayerMask.NameToLayer("weapon");
    public static int COLLECTOR_WEAPON = LayerMask.NameToLayer("collector weapon");
    public static int PORTRAIT = LayerMask.NameToLayer("portrait");
    public static int TARGET_PROJECTILE = LayerMask.NameToLayer("target projectile");
}
