/*
 * Holds the VIP program state that the view reads. It covers the player's level and point
 * progress, whether level prizes can be claimed, and per-level benefits, plus two callbacks the
 * view subscribes to for config and data changes.
 */
using System;
using System.Collections.Generic;

public class VipProgramModel : Model
{
    public class LevelInfo
    {
        public long LevelBonus;
        public int HappyHoursPercent;
        public float DailyBonusFactor;
        public float MissionsFactor;
        public float GrindCaseFactor;
        public string FreeArenaName;
    }

    public int VipLevel;
    public int CurrentPoints;
    public int LevelPoints;
    public bool ClaimPrizes;

    public List<LevelInfo> LevelsInfo;

    public Action OnConfigReady;
    public Action OnDataChanged;
}
