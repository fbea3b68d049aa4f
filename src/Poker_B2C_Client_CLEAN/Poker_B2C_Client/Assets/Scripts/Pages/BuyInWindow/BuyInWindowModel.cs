/// <summary>
/// Holds the buy-in window's state as observable fields: buy-in type, top-up and rebuy flags,
/// minimum and maximum amounts, money on table and bankroll, plus a table id and initialization
/// flag.
/// </summary>
public class BuyInWindowModel : Model
{
  public ObservableField<BuyInType> Type = new ObservableField<BuyInType>();
  public string TableGID;
  public ObservableField<bool> AutoTopUp = new ObservableField<bool>();
  public ObservableField<bool> AutoRebuy = new ObservableField<bool>();
  public ObservableField<long> MinValue = new ObservableField<long>();
  public ObservableField<long> MaxValue = new ObservableField<long>();
  public ObservableField<long> MoneyOnTable = new ObservableField<long>();
  public ObservableField<long> Bankroll = new ObservableField<long>();
  public bool Initialized;
}
