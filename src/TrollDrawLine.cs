/*
 * Draws a circle of radius mRange centered on the origin with a LineRenderer, once at start.
 */
using UnityEngine;

public class TrollDrawLine : MonoBehaviour
{

    public float mRange;
    private LineRenderer m_LineRenderer;
    private float m_PerAngle;

    // Use this for initialization
    void Start()
    {
        m_LineRenderer = GetComponent<LineRenderer>();
        m_PerAngle = 10;
        DrawCircle();
    }

    private void DrawCircle()
    {
        Vector2 position = new Vector2();
        // With 10° steps this writes 37 points, the last repeating the 0° point to close the loop,
        // so the renderer needs at least 37 positions.
        for (int i = 0; i < 360 / m_PerAngle + 1; i++)
        {
            position.x = mRange * Mathf.Cos(m_PerAngle * i * Mathf.Deg2Rad);
            position.y = mRange * Mathf.Sin(m_PerAngle * i * Mathf.Deg2Rad);
            m_LineRenderer.SetPosition(i, position);
        }
    }
}
