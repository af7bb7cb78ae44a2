// Stand-in for DigitalRuby.ThunderAndLightning's LightningBoltPrefabScript: a bolt between Source and Destination.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltPrefabScript : MonoBehaviour
    {
        public GameObject Source;
        public GameObject Destination;
    }
}
