/*
 * Holds the trap tag and the seconds a dead fighter waits before respawning.
 */
using UnityEngine;

public class CGameConstant
{
    public static string TAG_TRAP = "Trap";
    public static float DEAD_TIME = 2;
}
