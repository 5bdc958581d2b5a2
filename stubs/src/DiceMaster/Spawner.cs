// Stand-in for DiceMaster.Spawner (a dice asset): Trigger spawns a new die on a new GameObject and
// raises onSpawnDice with it.
using UnityEngine;
using UnityEngine.Events;

namespace DiceMaster
{
    public class Spawner : MonoBehaviour
    {
        public class SpawnDiceEvent : UnityEvent<Dice>
        {
        }

        public SpawnDiceEvent onSpawnDice = new SpawnDiceEvent();

        public void Trigger()
        {
            Dice dice = new GameObject("Dice").AddComponent<Dice>();
            onSpawnDice.Invoke(dice);
        }
    }
}
