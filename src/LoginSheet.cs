using UnityEngine;

/// <summary>
/// Holds the display parts and colors of one sheet for other code to set up. Start and Update do
/// nothing.
/// </summary>
public class LoginSheet : MonoBehaviour
{

    public enum SheetType
    {
        FIRST = 0,
        SECOND = 1,
        THIRD = 2,
        NONE = 3,
    }

    public GameObject m_StarObjectsRoot; //スターのTransform
    public GameObject m_SheetBase; //スターが入る箱
    public TextMesh m_SheetNumber; //1、2、3と表示するための変数

    public SheetType m_SheetType;

    public Color m_StarColor; //スターの色
    public Color m_SheetBaseColor; //箱の色
    public Color m_NumberColor;

    // Use this for initialization
    void Start()
    {
       
    }
    // Update is called once per frame
    void Update()
    {

    }
}
