/*
 * On start, activates one object chosen at random from the whole configured array.
 */
using UnityEngine;

public class RandomActive : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_ActiveGroups;
    void Start()
    {
        m_ActiveGroups[Random.Range(0, m_ActiveGroups.Length)].SetActive(true);
    }
}
