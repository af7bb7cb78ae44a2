using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD: the coin icon that collected coins fly to.
/// </summary>
public class GuiManager : MonoBehaviour
{
    public static GuiManager instance;

    public Image iconCoins;

    void Awake()
    {
        instance = this;
    }
}
