/*
 * Destroys this object 60 seconds after it becomes enabled.
 */
using UnityEngine;

public class TimeDestroyObject : MonoBehaviour {
    private float m_LifeTime = 60;
    private void OnEnable () {
        Destroy (gameObject, m_LifeTime);
    }
}
