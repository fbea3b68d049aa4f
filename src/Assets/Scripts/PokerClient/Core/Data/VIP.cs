/*
 * JSON-mapped value types for VIP data: a prize with its type and value, and a jackpot arena with
 * its reset frequency.
 */
using Newtonsoft.Json;

public struct VIPPrizeType
{
    #region Variables

    [JsonProperty("type")]
    public string Type;

    [JsonProperty("value")]
    public int Value;

    #endregion
}

public struct VIPJackpotArena
{
    #region Variables

    [JsonProperty("arena")]
    public string Arena;

    [JsonProperty("reset_frequency")]
    public int ResetFrequency;

    #endregion
}
