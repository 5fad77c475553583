/*
 * Builds candidate order recipes and logs them. Items are grouped by facility, and the enabled,
 * unlocked facilities are combined in pairs and in triples. Each combination takes one item from
 * each facility and becomes a tab-separated row with the highest unlock level and the longest wait
 * time. Call AddList first, because CreateList reads facilities and facilityEnabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class OrderTool : MonoBehaviour
{
	/// <summary>
	/// Pairs a facility's own building entry with the items whose FacilityId points at that
	/// facility.
	/// </summary>
	private class FacilityInfo
	{
		public ItemListParam.InnerClass		self;

		/// <summary>
		/// A set, so an item added twice is kept only once.
		/// </summary>
		public HashSet<ItemListParam.InnerClass>	items = new HashSet<ItemListParam.InnerClass>();
	}

	[SerializeField]
	private ItemListParam itemListParam;

	public int		level;

	public string[]	facilities;

	public bool[]	facilityEnabled;

	/// <summary>
	/// Maps each item's ObjectName text to its WaitTime; it is rebuilt on every CreateList call and
	/// used to find the longest wait in a combination.
	/// </summary>
	private Dictionary<string, float>	createTime = new Dictionary<string, float>();

	private ItemListParam.InnerClass _GetItemParam( int index )
	{
		return itemListParam.Param[index];
	}

	public void AddList()
	{
		// Defaults are filled only when no names are set, and both arrays are replaced together so
		// they stay the same length.
		if( facilities == null || facilities.Length <= 0 )
		{
			facilities =
				new string[]{
				"FEEDMILL",
				"BAKERY",
				"DAIRY",
				"FRYER",
				"SMOKING",
				"GRILL",
				"BLENDER",
				"POT",
				"ICECREAMMAKER",
				"KITCHEN",
				"CAKEOVEN"
			};

			facilityEnabled =
				new bool[]{
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
			};
		}
	}

	public void CreateList()
	{
		// The 11 slots follow the order of the default facility names, and facilityEnabled is read
		// with the same indexes.
		FacilityInfo[]	facilityInfoes = new FacilityInfo[11];

		createTime.Clear();

		for(int i = 0; i < facilityInfoes.Length; i++ )
		{
			facilityInfoes[i] = new FacilityInfo();
		}

		foreach( ItemListParam.InnerClass itemParam in itemListParam.Param )
		{
			int	index = -1;

			// Dictionary.Add throws on a repeated key, so every ObjectName text must be unique.
			createTime.Add( itemParam.ObjectName.ToString(), itemParam.WaitTime );
		
			// A building whose name is in facilities becomes that slot's self and is not used as
			// an item; other buildings fall through and are grouped by FacilityId.
			if( itemParam.ShopType == ShopType.BUILDING )
			{
				if( (index = System.Array.IndexOf( facilities, itemParam.ObjectName.ToString() )) != -1 )
				{
					facilityInfoes[index].self = itemParam;

					continue;
				}
			}

			int	facilityID = itemParam.FacilityId;

			// Items whose FacilityId is outside 0 to 10 appear in no combination.
			if( facilityID < 0 || facilityInfoes.Length <= facilityID )
			{
				continue;
			}

			facilityInfoes[facilityID].items.Add( itemParam );
		}

		StringBuilder	builder = new StringBuilder();

#region 2個
		// Taking i before j visits each unordered pair of facilities once, which gives 55 pairs
		// for 11 facilities.
		for( int i = 0; i < facilityInfoes.Length - 1; i++ )
		{
			FacilityInfo	a = facilityInfoes[i];

			if( this.level < a.self.UnLockLevel || !facilityEnabled[i] )
			{
				continue;
			}

			for( int j = i + 1; j < facilityInfoes.Length; j++ )
			{
				FacilityInfo	b = facilityInfoes[j];

				if( this.level < b.self.UnLockLevel || !facilityEnabled[j] )
				{
					continue;
				}

				foreach( ItemListParam.InnerClass ia in a.items )
				{
					foreach( ItemListParam.InnerClass ib in b.items )
					{
						// A pair unlocks at the higher of its two item levels; for example, items
						// at levels 3 and 7 give 7, and that pair is skipped when level is 5.
						int	unlockLevel = Mathf.Max( ia.UnLockLevel, ib.UnLockLevel );

						if( unlockLevel > this.level )
						{
							continue;
						}

						// The row uses the longer of the two wait times, so 30 and 45 give 45.
						float	waitTime = Mathf.Max( createTime[ia.ObjectName.ToString()], createTime[ib.ObjectName.ToString()] );
						
						// Fields in order: an empty field, the unlock level, the current level,
						// the fixed values 0 0 1, each item name with a count of 1, the unused
						// item slots as NONE with 0, an empty field, the wait time, and the unlock
						// level again.
						builder.AppendLine( "\t"
						                   + unlockLevel + "\t"
						                   + (this.level) + "\t0\t0\t1\t"
						                   + ia.ObjectName + "\t1\t" +  ib.ObjectName + "\t1\t"
						                   + "NONE\t0\t"
						                   + "NONE\t0\tNONE\t0\t\t"
						                   + waitTime
						                   + "\t" + (unlockLevel) );
					}
				}
			}
		}
#endregion

#region 3個
		// Triples i<j<k pass through the same facility filters, which gives 165 facility triples
		// for 11 facilities.
		for( int i = 0; i < facilityInfoes.Length - 2; i++ )
		{
			FacilityInfo	a = facilityInfoes[i];

			if( this.level < a.self.UnLockLevel || !facilityEnabled[i] )
			{
				continue;
			}

			for( int j = i + 1; j < facilityInfoes.Length - 1; j++ )
			{
				FacilityInfo	b = facilityInfoes[j];

				if( this.level < b.self.UnLockLevel || !facilityEnabled[j] )
				{
					continue;
				}

				for( int k = j + 1; k < facilityInfoes.Length; k++ )
				{
					FacilityInfo	c = facilityInfoes[k];
					
					if( this.level < c.self.UnLockLevel || !facilityEnabled[k] )
					{
						continue;
					}

					foreach( ItemListParam.InnerClass ia in a.items )
					{
						foreach( ItemListParam.InnerClass ib in b.items )
						{
							foreach( ItemListParam.InnerClass ic in c.items )
							{
								int	unlockLevel = Mathf.Max( ia.UnLockLevel, ib.UnLockLevel, ic.UnLockLevel );
								
								if( unlockLevel > this.level )
								{
									continue;
								}
								
								float	waitTime = Mathf.Max( createTime[ia.ObjectName.ToString()], createTime[ib.ObjectName.ToString()], createTime[ic.ObjectName.ToString()] );
								
								// Only two NONE slots follow here, because the third item takes
								// one of the five item slots used by the pair rows.
								builder.AppendLine( "\t"
								                   + unlockLevel + "\t"
								                   + (this.level) + "\t0\t0\t1\t"
								                   + ia.ObjectName + "\t1\t" +  ib.ObjectName + "\t1\t"
								                   + ic.ObjectName + "\t1\t"
								                   + "NONE\t0\tNONE\t0\t\t"
								                   + waitTime
								                   + "\t" + (unlockLevel) );
							}
						}
					}
				}
			}

		}
#endregion

		// The rows are only written to the log, one line per combination.
		Debug.Log( builder.ToString() );
	}
}
