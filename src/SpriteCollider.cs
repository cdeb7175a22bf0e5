/*
 * While dynamic, fits the square's box collider to its sprite each frame, and asks the root to
 * block its current direction when a layer 3 collider enters. MakeStatic stops the fitting once
 * the square is frozen.
 */
using UnityEngine;

public class SpriteCollider : MonoBehaviour
{
    private Vector2 m_Size;
    private SpriteRenderer m_Renderer;
    private BoxCollider2D m_Collider;

    public bool m_IsDynamic = true;
    private RootController m_Root;


    void Start()
    {
        m_Root = GameObject.Find("Root").GetComponent<RootController>();

        m_Renderer = GetComponent<SpriteRenderer>();
        m_Collider = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        if (m_IsDynamic)
        {
            m_Size = m_Renderer.size;

            // Shrinking by 0.1 leaves the collider 0.05 inside each edge, so size 3 gives 2.9. The
            // absolute value handles the negative sizes of left or down runs.
            m_Collider.size = new Vector2(Mathf.Abs(m_Size.x) - 0.1f, Mathf.Abs(m_Size.y) - 0.1f);
            // The offset puts the collider centre on the sprite drawn from the start corner.
            m_Collider.offset = new Vector2(m_Size.x / 2f, m_Size.y / 2f);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 3)
        {
            m_Root.BlockMe();
        }
    }

    public void MakeStatic()
    {
        m_IsDynamic = false;
    }
}
