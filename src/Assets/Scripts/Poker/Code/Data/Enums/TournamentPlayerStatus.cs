/// <summary>
/// Tournament player statuses, from pending through playing, busted, finished and paid back.
/// </summary>
public enum TournamentPlayerStatus
{
    NONE,
    PENDING,
    ACCEPTED,
    REJECTED,
    RESERVE,
    PLAYING,
    BUSTED,
    FINISHED,
    PAIDBACK
}
