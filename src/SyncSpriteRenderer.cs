/*
 * Copies the target renderer's sprite onto this renderer every physics step, so it mirrors the
 * target's changes.
 */
using UnityEngine;

public class SyncSpriteRenderer : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer m_Target;
    [SerializeField]
    private SpriteRenderer m_SpriteRenderer;
    private void FixedUpdate () {
        m_SpriteRenderer.sprite = m_Target.sprite;
    }
}
