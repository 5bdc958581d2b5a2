/*
 * Drives the visual scripts through whole seconds of engine frames and then checks where they
 * ended up. RunSeconds turns a duration into a count of frames of PlayerLoop.FrameTime, so a test
 * that changes that static value has to restore it, as BlurFade does in a finally block. Each test
 * builds its objects as children of the shared scene and sets their fields before the first frame.
 * Several tests end by asserting that the captured log holds no error or exception line.
 */
using System.IO;
using BRIVETEC;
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
            // The loop runs while frame < seconds / FrameTime, so a fractional quotient rounds up:
            // at 1/120 s per frame, 1 second runs frames 0 to 119 (120 frames), and a quotient of
            // 2.5 would run 3 frames.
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
            // The fade starts before the first frame, so the first second of frames carries it to
            // its end.
            fader.BeginFade();

            // Created inactive so that fadeTarget is set before the fader's enable code runs;
            // activating it afterwards starts it with the target in place.
            var canvasObject = Child("Canvas", false);
            var canvasFader = canvasObject.AddComponent<CanvasFader>();
            canvasFader.fadeTarget = canvasObject.AddComponent<CanvasRenderer>();
            canvasObject.SetActive(true);

            var dialogObject = Child("Dialog", false);
            var dialogFader = dialogObject.AddComponent<CanvasFader>();
            dialogFader.fadeTarget = dialogObject.AddComponent<CanvasRenderer>();
            var dialogContent = Child("DialogContent");
            // The dialog fader's Wipeout should destroy this content object, which the assertion
            // after the run checks.
            dialogFader.DialogContentToDestroy = dialogContent;
            dialogObject.SetActive(true);

            // Like the canvas, inactive until its Text field is set.
            var statusObject = Child("CombatStatus", false);
            var statusColor = statusObject.AddComponent<CombatStatusPanelColorSelector>();
            statusColor.CurrentCombatStatus = statusObject.AddComponent<Text>();
            statusObject.SetActive(true);

            var textFader = Child("TextFader").AddComponent<TextFader>();
            textFader.TextField = Child("FadedText").AddComponent<Text>();
            textFader.TextField.text = "Gone soon";
            // A half-second fade finishes well inside the 2.5 seconds of frames, so the text's
            // alpha ends at 0.
            textFader.FadeDuration = 0.5f;

            var transition = Child("TextTransition").AddComponent<TextTransition>();
            transition.textObject = Child("Text").AddComponent<Text>();
            transition.text = "First";
            int swapped = 0;
            transition.OnFadeOut.AddListener(() => swapped++);

            var imageTransition = Child("ImageTransition").AddComponent<ImageTransition>();
            imageTransition.image = Child("Image").AddComponent<Image>();
            imageTransition.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1f);

            // The first second lets the initial fades and transitions settle; the changes that
            // follow then get 1.5 seconds to finish.
            RunSeconds(1);
            // A new text after the first one is shown causes a second fade-out, so swapped ends at
            // 2, one for "First" and one for "Second".
            transition.text = "Second";
            dialogFader.Wipeout();
            statusColor.CombatRoundStatus = "WON";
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
            // Unity's overloaded == reports a destroyed object as null, while Assert.Null would
            // only pass for a null reference.
            Assert.True(dialogContent == null);
            // The colour the status panel shows for a "WON" round.
            Assert.Equal(new Color(0.4f, 0.4f, 1.0f, 1f), statusColor.CurrentCombatStatus.color);
            Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
        }

        [Fact]
        public void BlurFade_FadesInAtAHighFrameRate()
        {
            // Set up before the blur so that they are in the scene on the first frame; the zoom
            // toggle starts zoomed in.
            Child("Zoom").AddComponent<AdventureZoomToggle>().IsZoomedIn = true;
            Child("LobbyNav").AddComponent<LobbyNav>();
            var blur = Child("Blur").AddComponent<RawImage>();
            blur.gameObject.AddComponent<BlurFade>();
            // FrameTime is static and shared; the finally block restores it even if a frame
            // throws, so later tests run at the usual rate.
            float frameTime = PlayerLoop.FrameTime;
            PlayerLoop.FrameTime = 1f / 120f;
            try
            {
                RunSeconds(1);
            }
            finally
            {
                PlayerLoop.FrameTime = frameTime;
            }

            // A range rather than an exact value, because the alpha reached after one second
            // depends on how the time is cut into frames.
            Assert.InRange(blur.color.a, 0.9f, 0.95f);
        }

        [Fact]
        public void WheelTimersAndAnims_RunToTheirEnds()
        {
            var wheel = Child("Wheel").AddComponent<CombatWheelSpinner>();
            wheel.TargetRotation = 350f;
            // With this set, the wheel must come to rest within TargetMargin of 350 degrees.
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
            // Only this timer is activated and set to repeat; the idle timer below has the same
            // time but neither flag.
            combatTimer.Activate = true;
            int combatTimerFired = 0;
            combatTimer.Fired.AddListener(() => combatTimerFired++);
            var idleTimer = Child("IdleTimer").AddComponent<CombatTimer>();
            idleTimer.time = 1f;
            int idleTimerFired = 0;
            idleTimer.Fired.AddListener(() => idleTimerFired++);

            var scale = Child("Scale").AddComponent<ScaleAnim>();
            var zoom = Child("Zoom").AddComponent<ZoomAnim>();

            // The angle is read at 3.5 seconds and compared again after another half second, so
            // the wheel has to have stopped and stayed still.
            RunSeconds(3.5f);
            float wheelAngle = wheel.transform.eulerAngles.z;
            RunSeconds(0.5f);

            Assert.Equal(1, stopped);
            Assert.InRange(wheelAngle, 350f - wheel.TargetMargin, 350f + wheel.TargetMargin);
            Assert.Equal(wheelAngle, wheel.transform.eulerAngles.z);
            Assert.Equal(1, timerFired);
            // Once a second over four seconds gives 3 or 4 firings, depending on where the frames
            // fall relative to each whole second.
            Assert.InRange(combatTimerFired, 3, 4);
            // Never activated, so it never fires, even though its time of 1 second passes four
            // times.
            Assert.Equal(0, idleTimerFired);
            Assert.Equal(Vector3.one, scale.transform.localScale);
            // Both anims end at unit scale and switch themselves off once done.
            Assert.False(scale.enabled);
            Assert.Equal(Vector3.one, zoom.transform.localScale);
            Assert.False(zoom.enabled);
            Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
        }

        [Fact]
        public void RoomImageAndPie_FreeOnlyTheTexturesTheyReplace()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string wide = Path.Combine(folder, "wide.png");
            string tall = Path.Combine(folder, "tall.png");
            // The wide image is 4 by 2 (aspect 2) and the tall one 1 by 2 (aspect 0.5).
            File.WriteAllBytes(wide, PngHeader(4, 2));
            File.WriteAllBytes(tall, PngHeader(1, 2));
            var room = Child("RoomImage").AddComponent<AdventureRoomImageHandler>();
            room.rawImage = Child("RoomRawImage").AddComponent<RawImage>();
            room.aspectRatioFitter = room.gameObject.AddComponent<AspectRatioFitter>();

            room.SpritePath = wide;
            RunSeconds(1);
            Texture shown = room.rawImage.texture;
            // A path the handler cannot load must not drop what is shown on the next frame: the
            // earlier texture stays.
            room.SpritePath = "r:Missing";
            PlayerLoop.RunFrame();
            Assert.True(shown != null && shown == room.rawImage.texture);
            RunSeconds(1.5f);
            // Once the missing path has been handled, the aspect ratio is back at 1 instead of the
            // wide image's 2.
            Assert.Equal(1f, room.aspectRatioFitter.aspectRatio);
            // Switches between empty and loaded images, each replacing the last; the loop ends on
            // an empty path, so the ratio is 1 again.
            foreach (string path in new[] { "", wide, tall, "" })
            {
                room.SpritePath = path;
                RunSeconds(1.5f);
            }
            Assert.Equal(1f, room.aspectRatioFitter.aspectRatio);
            // Deleted only after the loop, so every path is still readable while the handler loads
            // it.
            Directory.Delete(folder, true);

            var pie = Child("Pie").AddComponent<PieCubeTexture>();
            var pieImage = pie.gameObject.AddComponent<RawImage>();
            pie.TextureSquareSize = 4;
            PlayerLoop.RunFrame();
            // Set twice without a frame in between; the texture read here is whatever was shown
            // before the second set.
            pie.CombatSkills = new float[] { 3, 1 };
            Texture firstPie = pieImage.texture;
            pie.CombatSkills = new float[] { 1, 3 };
            PlayerLoop.RunFrame();
            // Unity's == null is true for a destroyed texture as well, so this accepts an earlier
            // texture that was destroyed once replaced, while the replacement must exist.
            Assert.True(firstPie == null && pieImage.texture != null);
            Assert.DoesNotContain(Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
        }

        [Fact]
        public void ScrollIntoView_TakesItemsPastTheViewportEdgesAsOutside()
        {
            var scroll = Child("Scroll").AddComponent<ScrollSelectedContainerIntoView>();
            // The ScrollRect is read from the same object as the script; the test only sets it up
            // as horizontal.
            var scrollRect = scroll.GetComponent<ScrollRect>();
            scrollRect.vertical = false;
            var viewport = (RectTransform)scroll.transform;
            // With a zero pivot and a size of 800 by 100, the viewport covers x from 0 to 800 in
            // its parent's space.
            viewport.pivot = Vector2.zero;
            viewport.sizeDelta = new Vector2(800, 100);
            scrollRect.content = (RectTransform)Child("Content").transform;
            PlayerLoop.RunFrame();

            var item = (RectTransform)Child("Item").transform;
            item.sizeDelta = new Vector2(200, 100);
            item.localPosition = new Vector3(800, 0, 0);
            // Positions at or past the right edge (800) and past the left edge (-200) count as
            // outside, while 600 lies within the 0 to 800 span.
            Assert.Equal(ScrollSelectedContainerIntoView.Location.Right, scroll.RectTransformIsInsideScrollRect(item));
            item.localPosition = new Vector3(-200, 0, 0);
            Assert.Equal(ScrollSelectedContainerIntoView.Location.Left, scroll.RectTransformIsInsideScrollRect(item));
            item.localPosition = new Vector3(600, 0, 0);
            Assert.Equal(ScrollSelectedContainerIntoView.Location.Inside, scroll.RectTransformIsInsideScrollRect(item));
        }

        /// <summary>The start of a PNG file, as far as its size; the stand-in reads no further.</summary>
        private static byte[] PngHeader(int width, int height)
        {
            // Only the first 24 bytes are written; the rest of a real file is not needed by these
            // tests.
            var png = new byte[24];
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }.CopyTo(png, 0);
            // Width and height each go into a single byte at offsets 19 and 23, so values above
            // 255 wrap; the tests use 1, 2 and 4.
            png[19] = (byte)width;
            png[23] = (byte)height;
            return png;
        }
    }
}
