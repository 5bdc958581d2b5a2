/*
 * Fades a blur overlay in step with the lobby content's vertical scroll, or toward full while the
 * adventure view is zoomed in, with a cap at maxAlpha. The value drives either the blur shader's
 * _Radius on the image's material or the RawImage's own alpha.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BRIVETEC
{
    public class BlurFade : MonoBehaviour
    {
        private Material blurMat;
        public bool useBlurShader = false;
        private RawImage blurImage;

        public float fadeSensitivity = 0.01f;
        private float alpha = 0;
        private float prevA;

        [SerializeField] private float maxAlpha = 0.95f;

        void Start()
        {
            alpha = 0;
            blurImage = GetComponent<RawImage>();

            if (useBlurShader)
            {
                blurMat = blurImage.material;
                blurMat.SetFloat("_Radius", 0);
            }
            else
            {
                blurImage.color = new Color(blurImage.color.r, blurImage.color.g, blurImage.color.b, alpha);
            }
        }

        void Update()
        {
            if (!AdventureZoomToggle.instance.IsZoomedIn)
            {
                // Scroll to target: at the default sensitivity of 0.01, a content y of 50 gives
                // 0.5, and anything from 100 up clamps to 1. Alpha then moves toward that target
                // by one deltaTime per frame, so a full fade takes about a second.
                float scrub = LobbyNav.instance.contentRectTransform.localPosition.y * fadeSensitivity;
                var targetAlpha = Mathf.Clamp01(scrub);
                if (alpha != targetAlpha)
                {
                    alpha += Time.deltaTime * Mathf.Sign(targetAlpha - alpha);
                }

                if (alpha < 0.01f) alpha = 0;

            }
            else if (alpha < 1)
            {
                alpha += Time.deltaTime;
            }

            if (alpha > maxAlpha) alpha = maxAlpha;

            // Skips changes under 0.01 since the last applied value, so small steps add up. The
            // shader radius is alpha × 20, so 0.95 gives 19.
            if (Mathf.Abs(alpha - prevA) > 0.01f)
            {
                if( useBlurShader )
                {
                blurMat.SetFloat("_Radius", alpha * 20);
                }else{
                    blurImage.color = new Color(blurImage.color.r, blurImage.color.g, blurImage.color.b, alpha);
                }
                prevA = alpha;
            }
        }
    }
}
