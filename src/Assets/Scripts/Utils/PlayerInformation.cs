/*
 * Plain containers of observable values: the player's chips, gold and three tiers of arena
 * tickets, and the player's level, XP and progress; they hold no logic.
 */
using System;
using UnityEngine;

public class PlayerInfoMoney
{
    public ObservableField<long> Gamechips = new ObservableField<long>();
    public ObservableField<int> Gold = new ObservableField<int>();
    public ObservableField<int> BronzeArenaTickets = new ObservableField<int>();
    public ObservableField<int> SilverArenaTickets = new ObservableField<int>();
    public ObservableField<int> GoldenArenaTickets = new ObservableField<int>();
}

public class PlayerInformation
{
    public ObservableField<int> Level = new ObservableField<int>();
    public ObservableField<long> XPPoints = new ObservableField<long>();
    public ObservableField<double> Progress = new ObservableField<double>();
}
