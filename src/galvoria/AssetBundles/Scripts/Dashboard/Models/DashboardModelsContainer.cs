/// <summary>
/// Holds one shared instance of each dashboard model, reached through the
/// Singleton&lt;DashboardModelsContainer&gt; instance, so that different parts of the app read and
/// write the same model objects. Every field is created along with the container and is public and
/// not readonly, so any code can replace a model; code that kept a reference keeps the old object.
/// </summary>
public class DashboardModelsContainer : Singleton<DashboardModelsContainer>
{   
    public TablesSummaryModel TablesSummaryModel = new TablesSummaryModel();
    public JackpotArenaModel JackpotArenaModel = new JackpotArenaModel();
	public ProgressiveBonusModel ProgressiveBonusModel = new ProgressiveBonusModel();	
    public MissionsModel MissionsModel = new MissionsModel();
    public FirstTimeOfferModel FirstTimeOfferModel = new FirstTimeOfferModel();
    public TreasureChestShopTileModel TreasureChestShopTileModel = new TreasureChestShopTileModel();
    public PlayModel PlayModel = new PlayModel();
    public ChooseArenaModel ChooseArenaModel = new ChooseArenaModel();
    public CareerModel CareerModel = new CareerModel();
    public SettingsModel SettingsModel = new SettingsModel();
    public ChooseStakesModel ChooseStakeModel = new ChooseStakesModel();
    public TournamentListModel TournamentListModel = new TournamentListModel();
    public VipProgramModel VipProgramModel = new VipProgramModel();
    public ArenaGrindCollectionModel ArenaGrindCollectionModel = new ArenaGrindCollectionModel();  
    public CashGrindCollectionModel CashGrindCollectionModel = new CashGrindCollectionModel();
	public ShopModel ShopModel = new ShopModel();
}
