using UnityEngine;

/// <summary>
/// Switches between the orders panel and the default screen, optionally freezing game time while
/// open.
/// </summary>
public class OrderPanelController : MonoBehaviour
{
    [Header("UI")]
    public GameObject ordersScreen;   // panel objednavek
    public GameObject defaultScreen;  // puvodni hlavni obrazovka

    [Header("Options")]
    public bool pauseGameTime = false;

    /// <summary>
    /// Tracks the state set by SetOpen; it starts closed to match the panel being hidden in Start.
    /// </summary>
    bool isOpen = false;

    void Start()
    {
        // na startu skryj panel objednavek
        if (ordersScreen != null)
            ordersScreen.SetActive(false);
    }

    // toggle jedním tlačítkem
    public void ToggleOrders()
    {
        SetOpen(!isOpen);
    }

    public void OpenOrders()  { SetOpen(true); }
    public void CloseOrders() { SetOpen(false); }

    void SetOpen(bool open)
    {
        isOpen = open;

        if (ordersScreen != null)
            ordersScreen.SetActive(open);

        // volitelně schovej default screen
        if (defaultScreen != null)
            defaultScreen.SetActive(!open);

        // volitelně pause
        if (pauseGameTime)
            Time.timeScale = open ? 0f : 1f;
    }
}
