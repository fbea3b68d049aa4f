public partial class CardsLine32
{
	/// <summary>
	/// Adds one Card per stored id, following the list's order.
	/// </summary>
	public CardSet ToCardSet()
	{
		var cardSet = new CardSet();
		foreach (var id in Cards)
		{
			cardSet.Add(new Card(id));
		}
		return cardSet;
	}
}
