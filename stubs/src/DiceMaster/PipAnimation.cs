// Stand-in for PipAnimation (from the dice asset, global namespace): animates a face's pips; plain.
using UnityEngine;

public class PipAnimation : MonoBehaviour
{
    public void Trigger()
    {
    }
}
