/*
 * Keeps the client's copy of cash-grind and jackpot-arena grind progress, sends JSON requests to
 * the lobby connection under the "cash_grind_request" message, and turns server replies into
 * events and analytics. Requests go out from InitGrind, the claim methods and
 * GetCashGrindBasicInfo, and replies come back later through the Update methods. Those methods
 * compare the incoming state with the stored one before replacing it, so a changed claim or a
 * crossed points threshold fires a callback. Claim methods change no local state themselves; they
 * wait for the next update from the server. Per-player summaries are cached for CACHE_TIME
 * seconds.
 */
using Models.Config.Cash_Grind;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using VCLocalization;

public class GrindManager : Singleton<GrindManager>
{
    public enum GrindType
    {
        CASH,
        JACKPOT_ARENA
    }

    /// <summary>
    /// Raised by UpdateCashGrindStatus with the table id, the raw status and whether any level
    /// crossed its points requirement in that status.
    /// </summary>
    public Action<string, CashGrindStatus, bool> OnCashGrindPointsAdded;
    public Action<int> OnCashGrindMilestoneClaimChanged;
    public Action<int> OnCashGrindLevelClaimChanged;
    public Action<CashGrind> OnCashGrindChanged;
    public Action OnJackpotArenaGrindChanged;
    public Action OnJackpotArenaGrindMilestoneClaimChanged;

    public CashGrind CashGrind;
    public JackpotArenaGrind JackpotArenaGrind;
    public List<StakeModifier> GrindStakeModifiers;
    public ObservableField<ArenaModifiers> ArenaGrindModifiers = new ObservableField<ArenaModifiers>();
    /// <summary>
    /// Last positive gain in current arena milestone points, as computed by
    /// UpdateJackpotArenaGrind; set to 0 by ResetArenaPointsDelta.
    /// </summary>
    public ObservableField<long> ArenaPointsDelta = new ObservableField<long>();

    private const long CACHE_TIME = 300; //in seconds

    /// <summary>
    /// Entries are created on first use and then mutated in place, so a caller keeping the returned
    /// object sees later refreshes through its observable fields.
    /// </summary>
    private readonly Cache<int, PlayerCashGrindBasicInfo> _playersBasicInfo = new Cache<int, PlayerCashGrindBasicInfo>();
    /// <summary>
    /// Milestone points seen at the previous arena update, the baseline for ArenaPointsDelta.
    /// </summary>
    private long _oldArenaPoints = 0;

    public void ResetArenaPointsDelta()
    {
        ArenaPointsDelta.Value = 0;
    }

    /// <summary>
    /// Fires three independent requests; the results arrive asynchronously through the Update
    /// methods and are not awaited here.
    /// </summary>
    public void InitGrind()
    {
        GetGrindInfo();
        GetGrindStakesModifies();
        GetArenaGrindStakesModifies();
    }

    public void UpdateJackpotArenaGrind(JackpotArenaGrind newJackpotArenaGrind)
    {
        var prevInitial = true;
        if (JackpotArenaGrind != null)
        {
            prevInitial = false;
            // The old collection is indexed by the new collection's count, so both lists are
            // expected to have the same length.
            for (var i = 0; i < newJackpotArenaGrind.arena_collection.Count; i++)
            {
                var oldCollectionItem = JackpotArenaGrind.arena_collection[i];
                var newCollectionItem = newJackpotArenaGrind.arena_collection[i];
                if (oldCollectionItem.claimed != newCollectionItem.claimed)
                    if (OnJackpotArenaGrindMilestoneClaimChanged != null)
                    {
                        // The delta is reset only when a claim-change handler is subscribed; with
                        // no subscriber both the event and the reset are skipped.
                        OnJackpotArenaGrindMilestoneClaimChanged();
                        ResetArenaPointsDelta();
                    }
            }
        }

        // Completion is reported only on the transition from incomplete to complete, using the old
        // grind's milestone index, since the stored grind has not been replaced yet.
        if (JackpotArenaGrind != null && !JackpotArenaGrind.IsCurrentMilestoneCompleted() && newJackpotArenaGrind.IsCurrentMilestoneCompleted()) OnArenaGrindMilestoneComplete(JackpotArenaGrind.GetCurrentMilestone());

        JackpotArenaGrind = newJackpotArenaGrind;
        if (OnJackpotArenaGrindChanged != null) OnJackpotArenaGrindChanged();
        // On the very first update the baseline is seeded from the new points, so the first delta
        // is 0 instead of the full total.
        if (prevInitial)
        {
            _oldArenaPoints = JackpotArenaGrind.GetCurrentMilestonePoints();
        }

        // Example: baseline 40, new points 55 gives 15, which is published; if points fall (for
        // example to 5 on a new milestone, or to 0 once the collection is completed) the negative
        // delta is ignored and the previous value stays.
        var newPoints = JackpotArenaGrind.GetCurrentMilestonePoints() - _oldArenaPoints;
        _oldArenaPoints = JackpotArenaGrind.GetCurrentMilestonePoints();
        if(newPoints > 0)
        {
            ArenaPointsDelta.Value = newPoints;
        }
    }

    public void ClaimJackpotArenaMilestone()
    {
        // The analytics event reads the milestone index from the current local state, before the
        // server has processed the claim.
        var data = JsonConvert.SerializeObject(new { action = "claim_arena_milestone" });
        SendCashGrindRequest(data);

        var analyticsEvent = Singleton<EFBonus>.Instance
            .CreateGrindClaimEvent(JackpotArenaGrind.GetCurrentMilestone(), "cup", JackpotArenaGrind.arena_collection[JackpotArenaGrind.GetCurrentMilestone()].prizes, false);

        Singleton<AnalyticsManager>.Instance.Send(analyticsEvent);
    }

    public void ClaimCashGrindLevel(int level)
    {
        var data = JsonConvert.SerializeObject(new { action = "claim_level", level });
        SendCashGrindRequest(data);

        // The level is zero-based, so level 0 is tagged "card_1".
        var analyticsEvent = Singleton<EFBonus>.Instance
                                    .CreateGrindClaimEvent(CashGrind.GetCurrentMilestone(),"card_"+(level+1), CashGrind.milestone[level].prizes, true);

        Singleton<AnalyticsManager>.Instance.Send(analyticsEvent);

        // When every level but one is already claimed, this claim is treated as finishing the
        // milestone and a completion event is sent. Example: 5 levels with 4 claimed.
        if (CashGrind != null) // crutch client implementation
            if (CashGrind.milestone.FindAll(x => x.claimed).Count == CashGrind.milestone.Count - 1)
                OnCashGrindMilestoneComplete(CashGrind.GetCurrentMilestone());
    }

    public void ClaimCashGrindMilestone()
    {
        var data = JsonConvert.SerializeObject(new { action = "claim_milestone" });
        SendCashGrindRequest(data);

        var analyticsEvent = Singleton<EFBonus>.Instance
            .CreateGrindClaimEvent(CashGrind.GetCurrentMilestone(), "ring", CashGrind.collection[CashGrind.GetCurrentMilestone()].prizes, true);

        Singleton<AnalyticsManager>.Instance.Send(analyticsEvent);
    }

    public void UpdateCashGrind(CashGrind newCashGrind)
    {
        if (CashGrind != null)
        {
            // Milestone claim changes in the collection are always diffed against the old state.
            for (var i = 0; i < newCashGrind.collection.Count; i++)
            {
                var oldCollectionItem = CashGrind.collection[i];
                var newCollectionItem = newCashGrind.collection[i];
                if (oldCollectionItem.claimed != newCollectionItem.claimed)
                    OnCashGrindMilestoneClaimChangedInternal(i);
            }

            // Level diffs run only while the current milestone index is unchanged, because after a
            // switch the old and new level lists describe different milestones.
            if (newCashGrind.milestone != null && CashGrind.GetCurrentMilestone() == newCashGrind.GetCurrentMilestone())
                for (var i = 0; i < newCashGrind.milestone.Count; i++)
                {
                    var oldMilestoneItem = CashGrind.milestone[i];
                    var newMilestoneItem = newCashGrind.milestone[i];
                    if (oldMilestoneItem.claimed != newMilestoneItem.claimed)
                        OnCashGrindLevelClaimChangedInternal(i);
                    // A level counts as completed when the old points were below the new
                    // requirement and the new points reach it. Example: old 90, required 100, new
                    // 120 fires once; a later update from 120 to 130 does not.
                    if (oldMilestoneItem.points < newMilestoneItem.points_required && newMilestoneItem.points >= newMilestoneItem.points_required)
                        OnCashGrindLevelComplete(i);
                }
        }

        CashGrind = newCashGrind;
        if (OnCashGrindChanged != null) OnCashGrindChanged(CashGrind);
    }

    public void UpdateCashGrindStatus(string tableGID, CashGrindStatus cashGrindStatus)
    {
        // Status updates arriving before the first full grind are ignored.
        if (CashGrind != null)
        {
            var levelUp = false;
            // level_points is parallel to milestone and patches the stored points in place without
            // replacing the grind object.
            for (var i = 0; i < cashGrindStatus.level_points.Count; i++)
            {
                var oldPoints = CashGrind.milestone[i].points;
                var newPoints = cashGrindStatus.level_points[i];
                var pointsRequired = CashGrind.milestone[i].points_required;
                CashGrind.milestone[i].points = newPoints;

                if (oldPoints < pointsRequired && newPoints >= pointsRequired)
                {
                    OnCashGrindLevelComplete(i);
                    levelUp = true;
                }
            }

            CashGrind.points_per_stake = cashGrindStatus.points_per_stake;
            OnCashGrindPointsAddedInternal(tableGID, cashGrindStatus, levelUp);
        }
    }

    public PlayerCashGrindBasicInfo GetCashGrindBasicInfo(int playerId)
    {
        // Returns at once; the data may be stale or empty until UpdateCashGrindBasicInfo fills it
        // in.
        var value = _playersBasicInfo.GetValue(playerId);
        if (value == null)
        {
            value = new PlayerCashGrindBasicInfo();
            _playersBasicInfo.SetValue(playerId, value);
        }

        // A fresh entry has timestamp 0 and so is always expired. The expiry is pushed ahead as
        // soon as the request is sent, so repeated calls within five minutes do not resend even if
        // no reply has come yet.
        if (value.CacheExpireTimestamp < TimeUtils.GetTimestampNow())
        {
            var data = JsonConvert.SerializeObject(new {action = "info", player = playerId});
            SendCashGrindRequest(data);
            value.CacheExpireTimestamp = TimeUtils.GetTimestampNow() + CACHE_TIME;
        }

        return value;
    }

    public void UpdateCashGrindBasicInfo(CashGrindBasicInfo basicInfo)
    {
        // Replies can arrive for a player who was never requested, so the entry is created on
        // demand here as well.
        var info = _playersBasicInfo.GetValue(basicInfo.playerId);
        if (info == null)
        {
            info = new PlayerCashGrindBasicInfo();
            _playersBasicInfo.SetValue(basicInfo.playerId, info);
        }

        info.MilestonesCompleted.Value = basicInfo.milestone;
        info.ArenaMilestonesCompleted.Value = basicInfo.arena_milestone;
        info.CacheExpireTimestamp = TimeUtils.GetTimestampNow() + CACHE_TIME;
    }

    public void GetGrindInfo()
    {
        var data = JsonConvert.SerializeObject(new { action = "info" });
        SendCashGrindRequest(data);
    }

    public void GetGrindStakesModifies()
    {
        var data = JsonConvert.SerializeObject(new { action = "stakes_modifiers" });
        SendCashGrindRequest(data);
    }

    public void GetArenaGrindStakesModifies()
    {
        var data = JsonConvert.SerializeObject(new { action = "arena_modifiers" });
        SendCashGrindRequest(data);
    }

    private void SendCashGrindRequest(string data)
    {
        // All grind requests share one message name; the "action" field in the JSON tells them
        // apart.
        Singleton<ConnectionManager>.Instance.VirtualLobbyConnection.SendGameLogicMessage("cash_grind_request", data);
    }

    private void OnArenaGrindMilestoneComplete(int level)
    {
        var analyticsEvent = Singleton<EFBonus>.Instance
                                               .CreateGrindCompleteEvent(level, "cup", JackpotArenaGrind.arena_collection[JackpotArenaGrind.GetCurrentMilestone()].prizes, false);

        Singleton<AnalyticsManager>.Instance.Send(analyticsEvent);
    }

    private void OnCashGrindMilestoneComplete(int level)
    {
            var analyticsEvent = Singleton<EFBonus>.Instance
                                        .CreateGrindCompleteEvent(level, "ring", CashGrind.collection[CashGrind.GetCurrentMilestone()].prizes, true);

            Singleton<AnalyticsManager>.Instance.Send(analyticsEvent);
    }

    private void OnCashGrindLevelComplete(int level)
    {
        // The card tag comes from the level argument, zero-based plus one.
        var analyticsEvent = Singleton<EFBonus>.Instance
                                    .CreateGrindCompleteEvent(CashGrind.GetCurrentMilestone(),"card_"+(level+1), CashGrind.milestone[CashGrind.GetCurrentLevel()].prizes, true);

        Singleton<AnalyticsManager>.Instance.Send(analyticsEvent);
    }

    private void OnCashGrindMilestoneClaimChangedInternal(int level)
    {
        // The wrappers raise the events only when a handler is subscribed.
        if (OnCashGrindMilestoneClaimChanged != null) OnCashGrindMilestoneClaimChanged(level);
    }

    private void OnCashGrindLevelClaimChangedInternal(int level)
    {
        if (OnCashGrindLevelClaimChanged != null) OnCashGrindLevelClaimChanged(level);
    }

    private void OnCashGrindPointsAddedInternal(string tableGID, CashGrindStatus cashGrindStatus, bool levelUp)
    {
        if (OnCashGrindPointsAdded != null) OnCashGrindPointsAdded(tableGID, cashGrindStatus, levelUp);
    }
}
