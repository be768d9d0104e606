using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An empty component with no state or behaviour.
/// </summary>
public class StoreItem : MonoBehaviour
{
    public StoreItem()
    {

    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
