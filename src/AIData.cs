/*
 * Table row for NPC AI, with chase, give-up and wander distances and timing.
 */
using UnityEngine;

public class AIData
{
    public int ID = -1;
    public float ChaseRange = 10;
    public float GiveUpRange = 25;
    public float WanderRadius = 3;
    public float WanderInterval = 5;
}
