using System.Collections.Generic;

/// <summary>
/// Facility records ("id,mode,completed,start time"), their queued items ("id,slot,item") and
/// finished items ("id,item"); frame_count holds how many slots each facility id has.
/// </summary>
[System.Serializable]
public class FacilityModel
{
    public List<string> time = new List<string>();
    public List<string> item = new List<string>();
    public List<string> completion_item = new List<string>();
    public int[] frame_count = new int[11];
}
