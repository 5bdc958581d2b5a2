// Stand-in for DiceMaster.Dice (a dice asset): instead of rolling physically, a die shows a random
// face (1 to the number of faces: dynamicFaceGos' length, else 6) in its first frame after Start,
// and reports it through onShowNumber.
using UnityEngine;
using UnityEngine.Events;

namespace DiceMaster
{
    public class Dice : MonoBehaviour
    {
        public class ShowNumberEvent : UnityEvent<int>
        {
        }

        public ShowNumberEvent onShowNumber = new ShowNumberEvent();

        public GameObject[] dynamicFaceGos;

        private bool m_shown;

        private void Update()
        {
            if (m_shown)
            {
                return;
            }
            m_shown = true;
            int faces = dynamicFaceGos != null && dynamicFaceGos.Length > 0 ? dynamicFaceGos.Length : 6;
            int number = Mathf.Clamp((int)(UnityEngine.Random.value * faces) + 1, 1, faces);
            onShowNumber.Invoke(number);
        }
    }
}
