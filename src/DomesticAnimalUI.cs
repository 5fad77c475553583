using UnityEngine;

// 家畜UI

public class DomesticAnimalUI : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
