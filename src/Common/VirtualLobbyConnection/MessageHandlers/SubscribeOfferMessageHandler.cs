/*
 * Deserializes a first-time offer JSON payload into FirstTimeOfferData and hands it to
 * SpecialOfferManager. The data type's snake_case fields match the JSON keys by name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class SubscribeOfferMessageHandler
{
	public SubscribeOfferMessageHandler()
	{
	}

	public static void Execute(Connection connection, string command, string payload)
	{
		FirstTimeOfferData json = JsonConvert.DeserializeObject<FirstTimeOfferData>(payload);
		Singleton<SpecialOfferManager>.Instance.UpdateFirstTimeOfferData(json);
	}
}

public class FirstTimeOfferData
{
	public long installment_amount;

	public int installment_count;

	public long installment_frequency;

	/// <summary>
	/// With NullValueHandling.Ignore a JSON null is skipped, so this value-type field keeps its
	/// default instead of failing to deserialize.
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public long payment_amount_max;

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public long payment_amount_min;

	public string status;

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public bool claimed;

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public int current_installment;

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public List<bool> installment_claimed;

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public long next_installment_timestamp;

	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public List<VipPrize> prizes;
}

/// <summary>
/// Names three status strings: ready, active and finished.
/// </summary>
public class FirstTimeOfferStatusType
{
	public const string READY = "ready";

	public const string ACTIVE = "active";

	public const string FINISHED = "finished";

	public FirstTimeOfferStatusType()
	{
	}
}
