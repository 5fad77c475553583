using UnityEngine;

/// <summary>
/// Holds timing fields and UI star targets; Start and Update are empty, so nothing here runs each
/// frame.
/// </summary>
public class HurtMove : MonoBehaviour
{
    private float m_DeltaTime;
    private float m_AddTime;
    private float m_AddTimeLimit;
    private bool m_DisableFlag;
    public Vector3 m_UIStarFirstPos;
    public Transform m_UIGoalObject;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    }
}
