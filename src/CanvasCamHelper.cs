using UnityEngine;
using UnityEngine.UI;
public class CanvasCamHelper : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
        // Binds the canvas to the object named "UICamera"; if that object is missing this throws.
        GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
