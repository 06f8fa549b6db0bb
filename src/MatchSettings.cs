/*
 * Serializable match settings holding the respawn delay, which defaults to 3.
 */
using System;

[Serializable]
public class MatchSettings
{
    public float respawnTime = 3f; // 复活时间
}
