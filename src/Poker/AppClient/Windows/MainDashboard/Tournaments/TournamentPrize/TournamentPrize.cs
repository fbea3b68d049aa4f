/*
 * Plain data: prizes, each with a tournament prize type and an integer value.
 */
using System;

public class TournamentPrize
{
    public Prize[] Prizes;

    public class Prize
    {
        public TournamentPrizeType Type;
        public int Value;
    }
}
