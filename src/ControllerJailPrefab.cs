/*
 * Swaps this jail's sprite to the one at the given index of m_Sprites.
 */
using UnityEngine;

public class ControllerJailPrefab : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer m_SpriteRenderer;

    [SerializeField]
    private Sprite[] m_Sprites;

    public void ChangeSprite(int _Sprite)
    {
        m_SpriteRenderer.sprite = m_Sprites[_Sprite];
    }
}
