/*
 * Cycles a SpriteRenderer through a sprite list, advancing one sprite every m_FrameInterval
 * rendered frames and wrapping back to the first.
 */
using UnityEngine;

public class FrameAnimController : MonoBehaviour
{
    /// <summary>
    /// 可编辑的SpriteRenderer
    /// </summary>
    [SerializeField]
    private SpriteRenderer m_SpriteRenderer;

    [SerializeField]
    private Sprite[] m_Sprites;

    //当前的图片索引
    private int m_CurrentSpriteIndex;

    //帧间隔
    [SerializeField]
    private float m_FrameInterval = 1;

    private void Start()
    {
    }

    private void Update()
    {
        // With an interval of 3, the sprite changes on frames 0, 3, 6 and so on; the frames in
        // between keep the current sprite.
        if(Time.frameCount % m_FrameInterval != 0)
        {
            return;
        }
        //获取当前图片序列
        m_SpriteRenderer.sprite = m_Sprites[m_CurrentSpriteIndex];
        //当前图片序列索引+1
        m_CurrentSpriteIndex++;
        //如果当前图片索引大于图片序列长度
        if(m_CurrentSpriteIndex >= m_Sprites.Length)
        {
            //重置图片索引
            m_CurrentSpriteIndex = 0;
        }
    }
}
