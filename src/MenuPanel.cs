using UnityEngine;

/// <summary>
/// The game's main menu; the other panels return to it through Show.
/// </summary>
public class MenuPanel : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
