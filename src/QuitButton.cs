/*
 * Exposes QuitGame, which asks Unity to close the running application.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }
}
