using UnityEngine;
using ProtoAudio;
//permet de changer la volume des pas des footsteps du player grace au Gamemanager
public class FootSoundOverride : MonoBehaviour {
    /// <summary>
    /// The ground surface type this object reports for the player's footsteps.
    /// </summary>
    public GroundSurface surface;
}
