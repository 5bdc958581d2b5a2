using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace NortaTecAdventures.Tests.Hooks
{
    /// <summary>
    /// The visual scripts (faders, transitions, the combat wheel, timers, anims) run their frame
    /// logic on the engine stand-in's frames, without error, to their end values.
    /// </summary>
    public class VisualBehaviourTests : SceneTest
    {
        private static void RunSeconds(float seconds)
        {
            for (int frame = 0; frame < seconds / PlayerLoop.FrameTime; frame++)
            {
                PlayerLoop.RunFrame();
            }
        }

        [Fact]
        public void FadersAndTransitions_ReachTheirEndValues()
        {
            var fadeImage = Child("FadeImage").AddComponent<Image>();
            var fader = Child("Fader").AddComponent<Fader>();
            fader.fadeImg = fadeImage;
            int fadeCompleted = 0;
            fader.OnFadeComplete.AddListener(() => fadeCompleted++);
            fader.BeginFade();

            var canvasObject = Child("Canvas", false);
            var canvasFader = canvasObject.AddComponent<CanvasFader>();
            canvasFader.fadeTarget = canvasObject.AddComponent<CanvasRenderer>();
            canvasObject.SetActive(true);

            var textFader = Child("TextFader").AddComponent<TextFader>();
            textFader.TextField = Child("FadedText").AddComponent<Text>();
            textFader.TextField.text = "Gone soon";
            textFader.FadeDuration = 0.5f;

            var transition = Child("TextTransition").AddComponent<TextTransition>();
            transition.textObject = Child("Text").AddComponent<Text>();
            transition.text = "First";
            int swapped = 0;
            transition.OnFadeOut.AddListener(() => swapped++);

            var imageTransition = Child("ImageTransition").AddComponent<ImageTransition>();
            imageTransition.image = Child("Image").AddComponent<Image>();
            imageTransition.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1f);

            RunSeconds(1);
            transition.text = "Second";
            RunSeconds(1.5f);

            Assert.Equal(0f, fadeImage.color.a);
            Assert.Equal(1, fadeCompleted);
            Assert.Equal(1f, canvasFader.fadeTarget.GetAlpha());
            Assert.Equal(0f, textFader.TextField.color.a);
            Assert.Equal("Second", transition.textObject.text);
            Assert.Equal(1f, transition.textObject.color.a);
            Assert.Equal(2, swapped);
            Assert.Same(imageTransition.sprite, imageTransition.image.sprite);
            Assert.Equal(1f, imageTransition.image.color.a);
            Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
        }

        [Fact]
        public void WheelTimersAndAnims_RunToTheirEnds()
        {
            var wheel = Child("Wheel").AddComponent<CombatWheelSpinner>();
            wheel.TargetRotation = 350f;
            wheel.StopOnOrNearTarget = true;
            int stopped = 0;
            wheel.DialStopped.AddListener(() => stopped++);

            var timer = Child("Timer").AddComponent<Timer>();
            timer.time = 0.5f;
            int timerFired = 0;
            timer.Fired.AddListener(() => timerFired++);
            var combatTimer = Child("CombatTimer").AddComponent<CombatTimer>();
            combatTimer.time = 1f;
            combatTimer.repeat = true;
            int combatTimerFired = 0;
            combatTimer.Fired.AddListener(() => combatTimerFired++);

            var scale = Child("Scale").AddComponent<ScaleAnim>();
            var zoom = Child("Zoom").AddComponent<ZoomAnim>();

            RunSeconds(3.5f);
            float wheelAngle = wheel.transform.eulerAngles.z;
            RunSeconds(0.5f);

            Assert.Equal(1, stopped);
            Assert.InRange(wheelAngle, 350f - wheel.TargetMargin, 350f + wheel.TargetMargin);
            Assert.Equal(wheelAngle, wheel.transform.eulerAngles.z);
            Assert.Equal(1, timerFired);
            Assert.InRange(combatTimerFired, 3, 4);
            Assert.Equal(Vector3.one, scale.transform.localScale);
            Assert.False(scale.enabled);
            Assert.Equal(Vector3.one, zoom.transform.localScale);
            Assert.False(zoom.enabled);
            Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
        }
    }
}
