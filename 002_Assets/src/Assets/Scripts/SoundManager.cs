using Assets.ViewModels.AudioTest;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Scene entry point that hands its own game object to the sound engine and starts the menu
    /// music.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public AudioTestViewModel Tester;

        void Awake()
        {
            // initialize sound engine with the game manager reference
            // create game object to pass to AkSoundEngine.PostEvents, otherwise all sound come from (0,0,0) which is in main camera
            SoundEngine.Instance.Initialize(gameObject);
        }

        void Start()
        {
            // delay the cue because Wise is hinky and freezes if the first PostEvent is in start or awake
            StartCoroutine(SoundEngine.Instance.PlayDelayedSound("Main_Menu", .03f));
        }
    }
}
