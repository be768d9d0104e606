/*
 * Turns on a hidden death display: the weapon for the killer type, optionally the clothes, and one
 * age marker, then moves it under AssassinateRoot and activates it.
 */
using UnityEngine;

public class DeathController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_WeaponPrefabs;

    [SerializeField]
    private GameObject m_ClothesPrefab;

    /// <summary>
    /// 年轮预制体
    /// </summary>
    [SerializeField]
    private GameObject[] m_YearPerfabs;

    public void Death(PlayerController _Killer, bool _Clothes = false, int _Year = -1)
    {
        if (m_WeaponPrefabs[(int)_Killer])
        {
            m_WeaponPrefabs[(int)_Killer].SetActive(true);
        }

        if (_Clothes)
        {
            m_ClothesPrefab.SetActive(true);
        }

        // A negative year (the default -1) leaves the markers alone; otherwise all are hidden
        // first so only the one at _Year shows.
        if(_Year >= 0)
        {
            foreach(GameObject obj in m_YearPerfabs)
            {
                obj.SetActive(false);
            }
            m_YearPerfabs[_Year].SetActive(true);
        }

        transform.SetParent(GameManager.Instance.AssassinateRoot.transform);
        gameObject.SetActive(true);
    }
}
