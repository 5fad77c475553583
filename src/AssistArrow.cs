using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tints the "Grid" arrow of the active child white or red to show whether something can be placed.
/// </summary>
public class AssistArrow : MonoBehaviour {

	void Start(){

	}
	
	void Update () {
		
	}

	//Color Change (CanPut=White・NoPut=Red)
	public void ColorChange(bool canput){
		// Both branches differ only in the final colour applied.
		List<Transform> children = new List<Transform>();
		List<Transform> tintTargets = new List<Transform>();
		Transform gridArrow = null;


		//When Can Install or Put Decoparts
		if(canput){
			//Search Active GridObject
			foreach (Transform child in this.transform){
				children.Add (child);
			}
			for(int j=0; j<children.Count; j++){
				// If several children are active, the last one in hierarchy order wins.
				if(children[j].gameObject.activeSelf){
					gridArrow = children[j].FindChild("Grid");
				}
			}

			//Add "Grid" and Children from "Grid"
			if(gridArrow!=null){
				// The "Grid" transform itself is tinted along with its direct children; deeper
				// descendants keep their colour.
				tintTargets.Add (gridArrow);
				foreach (Transform child in gridArrow){
					tintTargets.Add (child);
				}
			}

			//exSprite.color chage to White
			for(int i=0; i<tintTargets.Count; i++){
				exSprite exSp = tintTargets[i].GetComponent<exSprite>();
				// Children without an exSprite are skipped, so non-sprite helpers under "Grid" are
				// left alone.
				if(exSp!=null){
					exSp.color = Color.white;
				}
			}
		}


		//When Can Not Install or Put Decoparts
		else{
			//Search Active GridObject
			foreach (Transform child in this.transform){
				children.Add (child);
			}
			for(int j=0; j<children.Count; j++){
				if(children[j].gameObject.activeSelf){
					gridArrow = children[j].FindChild("Grid");
				}
			}

			//Add "Grid" and Children of "Grid" in List
			if(gridArrow!=null){
				tintTargets.Add (gridArrow);
				foreach (Transform child in gridArrow){
					tintTargets.Add (child);
				}
			}

			//exSprite.color chage to Red
			for(int i=0; i<tintTargets.Count; i++){
				exSprite exSp = tintTargets[i].GetComponent<exSprite>();
				if(exSp!=null){
					exSp.color = Color.red;
				}
			}
		}
	}

}
