/*
 * Asset with four sprite arrays of tournament icons, normal and promoted, each with mini variants.
 * Count reports only the normal array's length.
 */
using UnityEngine;

[CreateAssetMenu]
public class TournamentIcons : ScriptableObject
{
    public Sprite[] NormalIcons;
    public Sprite[] PromotedTournamentIcons;
    public Sprite[] NormalIconsMini;
    public Sprite[] PromotedTournamentIconsMini;

    public int Count()
    {
        return NormalIcons.Length;
    }
}
