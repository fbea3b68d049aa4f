/// <summary>
/// Plain data holder for one player's results summary, covering money won and lost, games,
/// tournaments and best results.
/// </summary>
public class PlayersResultsFeedData
{
    public int playerId;
    public long money_won;
    public long money_lost;
    public int games_completed;
    public int stakes;
    public int tournaments_count;
    public int tournaments_prizes_count;
    public string poker_best_winning_hand;
    public string poker_biggest_pot_won;
    public string biggest_tournament_prize;
}
