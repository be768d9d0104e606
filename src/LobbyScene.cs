/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class LobbyScene : MonoBehaviour
{
    void Start()
    {

    }
    void Update()
    {

    }
}
