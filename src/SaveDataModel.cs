using System.Collections.Generic;

/// <summary>
/// The whole saved game, as SaveDataManager writes it to PlayerPrefs and the server keeps it.
/// Every part starts empty, so an empty or older save loads as far as it goes.
/// </summary>
[System.Serializable]
public class SaveDataModel
{
    public UserModel user = new UserModel();
    public MapModel map = new MapModel();
    public OrderShopModel ordershop = new OrderShopModel();
    public AkindoShopModel akindoshop = new AkindoShopModel();
    public FieldModel field = new FieldModel();
    public AnimalModel animal = new AnimalModel();
    public FacilityModel facility = new FacilityModel();
    public TreeModel tree = new TreeModel();
    public ObjectModel obj = new ObjectModel();
    public RockStarModel rockstar = new RockStarModel();
    public PresentModel present = new PresentModel();
    // ForceDispositionManager.IsEnded
    public bool quitForceDisposition;
    // TutorialSaveManager's state: tutorial name to its saved value
    public Dictionary<string, int> tutorial = new Dictionary<string, int>();
}
