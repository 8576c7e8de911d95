/*
 * Each public method loads one fixed scene by name with SceneManager.LoadScene, which replaces the
 * scenes currently open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void LoadWorkshop()
    {
        SceneManager.LoadScene("WorkshopScene");
    }
    public void LoadMailbox()
    {
        SceneManager.LoadScene("MailboxScene");
    }
    public void LoadWalk()
    {
        SceneManager.LoadScene("WalkScene");
    }
    public void LoadHome()
    {
        SceneManager.LoadScene("Home");
    }
}
