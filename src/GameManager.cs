/*
 * Reloads the active scene while the Reset action is held, and loads the scene at the next build
 * index to advance a level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class GameManager : MonoBehaviour
{
    public PlayerInput m_PlayerInput;

    private void Update()
    {
        if (m_PlayerInput.actions["Reset"].IsPressed())
        {
            RestartLevel();
        }
    }

    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void StartNextLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
