using UnityEngine;

/// <summary>
/// Culls its object by GameData.instance.options.qualityLevel (0 low, 1 medium, 2 high and above):
/// on Start, if the flag for the current level is off, the object is deactivated or destroyed as
/// optimisationType says. Start rather than Awake, so FerrObjectGenerator can copy the settings
/// onto a container right after adding the component.
/// </summary>
public class QualityObject : MonoBehaviour
{
    public enum OptimisationType
    {
        Deactivate,
        Destroy
    }

    public bool LowQuality = true;
    public bool MediumQuality = true;
    public bool HighQuality = true;
    public OptimisationType optimisationType;

    void Start()
    {
        int level = GameData.instance.options.qualityLevel;
        bool show = level <= 0 ? LowQuality : level == 1 ? MediumQuality : HighQuality;
        if (show) return;
        if (optimisationType == OptimisationType.Destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
