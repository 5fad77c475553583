using UnityEngine;

/// <summary>
/// The star of the login bonus dialog, tapped as its "Star" button to close the item detail. It
/// takes taps (through its collider) only once EnabledTap is set, when the detail is shown.
/// </summary>
public class Star : MonoBehaviour
{
    public bool EnabledTap
    {
        get { return collider != null && collider.enabled; }
        set
        {
            if (collider != null)
            {
                collider.enabled = value;
            }
        }
    }

    void Awake()
    {
        EnabledTap = false;
    }
}
