using UnityEngine;

public class GameController : MonoBehaviour
{
    [SerializeField] private GameObject gameOver;

    // Ends the game by showing the game-over object.
    public void FailGame()
    {
        gameOver.SetActive(true);
    }
}
