/*
 * Marks a piece as validated and turns it blue when a collider on layer 3 enters its trigger.
 * ErrorFlash replays the piece's Error animation.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    [HideInInspector] public bool isValidated;
    private SpriteRenderer m_Renderer;

    public Animator m_Animator;


    private void Start()
    {
        m_Renderer = GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.layer == 3)
        {
            m_Renderer.color = Color.blue;
            isValidated = true;
        }
    }

    public void ErrorFlash()
    {
        m_Animator.ResetTrigger("Error");
        m_Animator.SetTrigger("Error");
    }
}
