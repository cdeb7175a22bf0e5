/*
 * Drives the player's root: while Move is held, it turns toward the pressed direction and slides
 * that way, growing a live square from the point where the current run began. A change between the
 * horizontal and vertical axis freezes the live square, stores its collider bounds as an obstacle
 * and spawns the next square at the root. CheckIfMoveAuthorized refuses a step that would enter a
 * frozen square, leave the camera view or go in a direction BlockMe or SudoBlockMe turned off.
 * Each step sends the live square's side to MusicManager, and each new square updates the counter
 * and the par display.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TMPro;

public class RootController : MonoBehaviour
{
    public PlayerInput m_PlayerInput;

    public float m_Speed;
    public GameObject m_SquarePrefab;
    public GameObject m_BluePoint;

    public int m_LevelPar;

    public Image m_SquareCounterUI;
    public TMP_Text m_SquareCounterText;
    public TMP_Text m_ParText;

    public Color m_SquareColor01;
    public Color m_SquareColor02;
    public Color m_SquareColor03;
    public Color m_SquareColor04;
    public Color m_SquareColor05;
    public Color m_SquareColor06;
    public Color m_SquareColor07;
    public Color m_SquareColor08;

    /// <summary>
    /// Per-direction permissions: BlockMe and SudoBlockMe clear them, and a move in another
    /// direction sets them back in CheckIfMoveAuthorized.
    /// </summary>
    private bool m_CanMoveLeft = true;
    private bool m_CanMoveRight = true;
    private bool m_CanMoveUp = true;
    private bool m_CanMoveDown = true;

    private Animator m_Animator;
    private GameObject m_CurrentLiveSquare;
    private SpriteRenderer m_CurrentLiveSquareRenderer;

    /// <summary>
    /// Start is the corner where the live square was spawned. End is the root's position, read at
    /// the top of each Update.
    /// </summary>
    private Vector3 m_CurrentLiveSquareStartPosition;
    private Vector3 m_CurrentLiveSquareEndPosition;

    /// <summary>
    /// Holds the bounds of each frozen square. The live square is added only when PopNewSquare
    /// replaces it.
    /// </summary>
    private List<Bounds> m_Boundaries = new List<Bounds>();
    [HideInInspector] public int m_SquareNumber;

    /// <summary>
    /// These track the axis the live square grows along. Both start false, so the first Move press
    /// spawns the first square.
    /// </summary>
    private bool m_MovedHorizontally;
    private bool m_MovedVertically;

    private bool m_IsMovingLeft;
    private bool m_IsMovingRight;
    private bool m_IsMovingUp;
    private bool m_IsMovingDown;

    private MusicManager m_MusicManager;

    void Start()
    {
        m_Animator = GetComponent<Animator>();

        m_MusicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
    }

    void Update()
    {
        // This is read before the move, so the size set below trails the root by one step.
        m_CurrentLiveSquareEndPosition = transform.position;
        m_BluePoint.transform.position = m_CurrentLiveSquareEndPosition;

        if (m_PlayerInput.actions["Move"].IsPressed())
        {
            Vector2 input = m_PlayerInput.actions["Move"].ReadValue<Vector2>();

            // On a diagonal, horizontal input wins. Forcing a negative x to -1 makes the y angle
            // below come out as 90 + 90 = 180.
            if (input.x != 0)
            {
                input.y = 0;
                if (input.x < 0) { input.x = -1; }
            }


            // This points transform.right the way to go: a positive x gives no turn, x = -1 gives
            // a 180 degree y turn, y = 1 gives z 90 and y = -1 gives z -90.
            Vector3 rotateValue = new Vector3(0, 90f * Mathf.Abs(input.x) - 90f * input.x, 90f * input.y);
            transform.eulerAngles = rotateValue;

            // Only a change of axis spawns a square. Reversing along the same axis keeps growing
            // the current square, whose size changes sign once the root passes its start.
            if (input.x != 0)
            {
                if (!m_MovedHorizontally)
                {
                    PopNewSquare();
                }

                m_MovedHorizontally = true;
                m_MovedVertically = false;
            }
            else if (input.y != 0)
            {
                if (!m_MovedVertically)
                {
                    PopNewSquare();
                }

                m_MovedHorizontally = false;
                m_MovedVertically = true;
            }

            if (CheckIfMoveAuthorized(input))
            {
                transform.Translate(transform.right * Time.deltaTime * m_Speed, Space.World);

                if (m_MovedHorizontally)
                {
                    // Both sides take the same displacement, so the sprite stays square. For
                    // example, moving from x 2 to x 5 gives (3, 3), and moving left from 2 to 0
                    // gives (-2, -2).
                    m_CurrentLiveSquareRenderer.size = new Vector2(m_CurrentLiveSquareEndPosition.x - m_CurrentLiveSquareStartPosition.x, m_CurrentLiveSquareEndPosition.x - m_CurrentLiveSquareStartPosition.x);
                }
                else if (m_MovedVertically)
                {
                    m_CurrentLiveSquareRenderer.size = new Vector2(m_CurrentLiveSquareEndPosition.y - m_CurrentLiveSquareStartPosition.y, m_CurrentLiveSquareEndPosition.y - m_CurrentLiveSquareStartPosition.y);
                }

                // Sends the side length, as moving left or down gives negative sizes.
                m_MusicManager.ManageCurrentSquare(Mathf.Abs(m_CurrentLiveSquareRenderer.size.x));
            }
        }
    }

    /// <summary>
    /// Returns whether the next step along transform.right may be taken, and plays Boing on every
    /// refusal. Only the sign of each input axis matters.
    /// </summary>
    public bool CheckIfMoveAuthorized(Vector2 _MoveInformation)
    {
        // This uses the same step as the Translate in Update, so it tests exactly where this frame
        // would put the root.
        Vector2 nextPos = transform.position + transform.right * Time.deltaTime * m_Speed;
        foreach (Bounds bounds in m_Boundaries)
        {
            // SpriteCollider shrinks each collider by 0.1, so a point on a frozen square's edge
            // lies outside its bounds. This lets the root run along the square it has just left.
            if (bounds.Contains(nextPos))
            {
                m_Animator.ResetTrigger("Boing");
                m_Animator.SetTrigger("Boing");
                return false;
            }
        }

        // Only the direction chosen now is in use, so BlockMe blocks no other.
        m_IsMovingLeft = false;
        m_IsMovingRight = false;
        m_IsMovingUp = false;
        m_IsMovingDown = false;

        // Once past the frozen-square test, the other three permissions come back even if this
        // step is refused.
        if (_MoveInformation.x > 0)
        {
            m_IsMovingRight = true;
            m_CanMoveLeft = true;
            m_CanMoveUp = true;
            m_CanMoveDown = true;

            if (Camera.main.WorldToScreenPoint(nextPos).x > Screen.width || !m_CanMoveRight)
            {
                m_Animator.ResetTrigger("Boing");
                m_Animator.SetTrigger("Boing");
                return false;
            }
        }

        if (_MoveInformation.x < 0)
        {
            m_IsMovingLeft = true;
            m_CanMoveRight = true;
            m_CanMoveUp = true;
            m_CanMoveDown = true;

            if (Camera.main.WorldToScreenPoint(nextPos).x < 0 || !m_CanMoveLeft)
            {
                m_Animator.ResetTrigger("Boing");
                m_Animator.SetTrigger("Boing");
                return false;
            }
        }

        if (_MoveInformation.y > 0)
        {
            m_IsMovingUp = true;
            m_CanMoveLeft = true;
            m_CanMoveRight = true;
            m_CanMoveDown = true;

            if (Camera.main.WorldToScreenPoint(nextPos).y > Screen.height || !m_CanMoveUp)
            {
                m_Animator.ResetTrigger("Boing");
                m_Animator.SetTrigger("Boing");
                return false;
            }
        }

        if (_MoveInformation.y < 0)
        {
            m_IsMovingDown = true;
            m_CanMoveLeft = true;
            m_CanMoveRight = true;
            m_CanMoveUp = true;

            if (Camera.main.WorldToScreenPoint(nextPos).y < 0 || !m_CanMoveDown)
            {
                m_Animator.ResetTrigger("Boing");
                m_Animator.SetTrigger("Boing");
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Freezes the live square, if there is one, and spawns the next square at the root's position,
    /// setting its colour, sorting order and the counter UI.
    /// </summary>
    public void PopNewSquare()
    {
        m_SquareNumber++;

        if (m_CurrentLiveSquare != null)
        {
            m_Boundaries.Add(m_CurrentLiveSquare.GetComponent<BoxCollider2D>().bounds);
            // From here on, this square blocks only through m_Boundaries and its trigger, and its
            // collider is no longer resized.
            m_CurrentLiveSquare.GetComponent<SpriteCollider>().MakeStatic();
        }

        m_CurrentLiveSquare = Instantiate(m_SquarePrefab, m_CurrentLiveSquareEndPosition, Quaternion.identity);
        m_CurrentLiveSquareStartPosition = m_CurrentLiveSquareEndPosition;

        m_CurrentLiveSquareRenderer = m_CurrentLiveSquare.GetComponent<SpriteRenderer>();
        // Later squares get a higher order, so square 3 (order -996) draws over square 2 (-997).
        m_CurrentLiveSquareRenderer.sortingOrder = -999 + m_SquareNumber;

        // Black is the default, and only square 4 switches the counter text to white. Past 8
        // squares no case matches, and the square keeps the prefab's colour.
        m_SquareCounterText.color = Color.black;

        switch (m_SquareNumber)
        {
            case (1):
                m_CurrentLiveSquareRenderer.color = m_SquareColor01;

                break;

            case (2):
                m_CurrentLiveSquareRenderer.color = m_SquareColor02;


                break;

            case (3):
                m_CurrentLiveSquareRenderer.color = m_SquareColor03;

                break;

            case (4):
                m_CurrentLiveSquareRenderer.color = m_SquareColor04;
                m_SquareCounterText.color = Color.white;

                break;

            case (5):
                m_CurrentLiveSquareRenderer.color = m_SquareColor05;

                break;

            case (6):
                m_CurrentLiveSquareRenderer.color = m_SquareColor06;

                break;

            case (7):
                m_CurrentLiveSquareRenderer.color = m_SquareColor07;

                break;

            case (8):
                m_CurrentLiveSquareRenderer.color = m_SquareColor08;

                break;
        }

        m_SquareCounterUI.color = m_CurrentLiveSquareRenderer.color;
        m_SquareCounterText.text = m_SquareNumber.ToString();

        // This method never turns the par text back.
        if (m_SquareNumber > m_LevelPar)
        {
            m_ParText.color = Color.red;
        }
    }

    /// <summary>
    /// Blocks the direction in use; it stays blocked until another direction clears it.
    /// </summary>
    public void BlockMe()
    {
        m_Animator.ResetTrigger("Boing");
        m_Animator.SetTrigger("Boing");

        if (m_IsMovingLeft) { m_CanMoveLeft = false; }
        if (m_IsMovingRight) { m_CanMoveRight = false; }
        if (m_IsMovingUp) { m_CanMoveUp = false; }
        if (m_IsMovingDown) { m_CanMoveDown = false; }

    }

    /// <summary>
    /// Clears all four permissions at once. Each direction then stays refused until a press in some
    /// other direction restores it in CheckIfMoveAuthorized.
    /// </summary>
    public void SudoBlockMe()
    {
        m_Animator.ResetTrigger("Boing");
        m_Animator.SetTrigger("Boing");

        m_CanMoveLeft = false;
        m_CanMoveRight = false;
        m_CanMoveUp = false;
        m_CanMoveDown = false;
    }
}
