// Values of TournamentData.SpecialType (the SPECIAL_TYPE_n_BIT tournament flags read as a number).
public static class SpecialTournamentType
{
    public const int NONE = 0;
}
