/*
 * Keeps this object visible only when the app channel is "4399".
 */
using UnityEngine;
public class Icon : MonoBehaviour {

    void Start()
    {
        gameObject.SetActive(TJApp.channel.Equals("4399"));
    }
}
