using System.Collections.Generic;

/// <summary>
/// The star rocks on the map and the next id to give one.
/// </summary>
[System.Serializable]
public class RockStarModel
{
    public int rock_star_unique_id = 1;
    public List<RockStarData> rock_star_list = new List<RockStarData>();

    [System.Serializable]
    public class RockStarData
    {
        public int id;
        public int mapId;
        public bool isBroken;
        public bool isPresent;
        public int itemId = (int)ItemList.NONE;
        public int itemCount;
    }
}
