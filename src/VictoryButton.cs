/*
 * Ends a level. Update checks each frame whether every listed Bonus piece is validated, and a
 * Player-tagged collider entering the trigger either starts the countdown or flashes each piece's
 * error animation. The countdown shows the renderers hidden in Start, blocks all of the root's
 * directions, disables its animator and recolours the button and flag. After m_LevelTimer seconds,
 * it loads the next level through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VictoryButton : MonoBehaviour
{
    public List<Renderer> m_FinalStuff = new List<Renderer>();
    public float m_LevelTimer;

    public List<Bonus> m_Pieces = new List<Bonus>();

    private GameManager m_Manager;
    private RootController m_Controller;
    private SpriteRenderer m_Renderer;
    private SpriteRenderer m_FlagRenderer;
    private bool m_IsFinishable;

    private void Start()
    {
        m_Manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        m_Controller = GameObject.Find("Root").GetComponent<RootController>();
        m_Renderer = GetComponent<SpriteRenderer>();
        m_FlagRenderer = GameObject.Find("VictoryFlagIcon").GetComponent<SpriteRenderer>();

        // These stay hidden until LevelCountDown enables them.
        foreach(Renderer renderer in m_FinalStuff)
        {
            renderer.enabled = false;
        }
    }


    private void Update()
    {
        // Starts true, so an empty piece list makes the level finishable at once.
        m_IsFinishable = true;
        foreach (Bonus bonus in m_Pieces)
        {
            if (!bonus.isValidated)
            {
                m_IsFinishable = false;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Checks the pieces' flags, gathered in Update.
            if (m_IsFinishable)
            {
                StartCoroutine("LevelCountDown");
            }
            else
            {
                foreach(Bonus bonus in m_Pieces)
                {
                    bonus.ErrorFlash();
                }
            }
        }
    }

    private IEnumerator LevelCountDown()
    {
        foreach (Renderer renderer in m_FinalStuff)
        {
            renderer.enabled = true;
        }

        m_Controller.SudoBlockMe();

        m_Controller.gameObject.GetComponent<Animator>().enabled = false;

        m_Renderer.color = Color.green;
        m_FlagRenderer.color = Color.white;

        yield return new WaitForSeconds(m_LevelTimer);
        m_Manager.StartNextLevel();
    }
}
