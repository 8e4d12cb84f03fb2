/*
 * Drives three scene components through the test world: a camera's beacon with its child
 * spotlight, the gaze reticle that clicks menu buttons, and the blend mode picker with its demo
 * object. Each test builds or starts the objects, steps frames, then reads back hit points, light
 * angles, click counts, colors and material keywords.
 */
using BlendModes;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ComponentTests : WorldTest
    {
        [Fact]
        public void BeaconFindsTheSeaAlongTheViewAndSpotlightSizesItsBeamFromIt()
        {
            GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
            // From height 10 looking at (0, 0, 10), the view runs 45° downward and meets y = 0 at
            // exactly that point.
            camera.transform.position = new Vector3(0, 10, 0);
            camera.transform.LookAt(new Vector3(0, 0, 10));
            BeaconController beacon = camera.AddComponent<BeaconController>();
            GameObject spot = new GameObject("Spot");
            spot.transform.SetParent(camera.transform, false);
            Light light = spot.AddComponent<Light>();
            spot.AddComponent<Spotlight>().elipse_length = 4;
            spot.GetComponent<Spotlight>().happyConstant = 1;
            World.Step(Frame);

            Vector3 hit = beacon.GetHitPoint();
            Assert.True(Vector3.Distance(new Vector3(0, 0, 10), hit) < 0.01f, hit.ToString());
            float hypotenuse = Mathf.Sqrt(200);
            // With distance sqrt(200) ≈ 14.14, asin(10/14.14) is 45° and asin(8/14.14) about
            // 34.45°, so the expected angle is about 0.619 × 2 × 10.55 ≈ 13.05°.
            float expected = Mathf.Sqrt(Mathf.Sin(22.5f * Mathf.Deg2Rad)) * 2f * (Mathf.Asin(10 / hypotenuse) - Mathf.Asin(8 / hypotenuse)) * Mathf.Rad2Deg;
            Assert.Equal(expected, light.spotAngle, 2);

            // Aimed above the horizon the view has no hit, and the beacon is expected to keep its
            // last point.
            camera.transform.LookAt(new Vector3(0, 20, 10));
            World.Step(Frame);
            Assert.Equal(hit, beacon.GetHitPoint());
        }

        [Fact]
        public void MenuItemUnderTheLightForItsGazeTimeIsClickedOnce()
        {
            StartScene();
            int menu = 0, retry = 0;
            Play.Scene.MenuItems["menu"].GetComponent<Button>().onClick.AddListener(() => menu++);
            Play.Scene.MenuItems["retry"].GetComponent<Button>().onClick.AddListener(() => retry++);
            Image reticle = Play.Scene.UI.reticleGame.transform.GetChild(0).GetComponent<Image>();

            // One second of gaze fills the reticle past 0.3; turning away for two seconds must
            // still leave retry unclicked.
            Play.Program.Look(0, -20);
            Run(1f);
            Assert.True(reticle.fillAmount > 0.3f);
            Play.Program.Look(0, 20);
            Run(2f);
            Assert.Equal(0, retry);

            Play.Program.Look(12, -20);
            // 2.2 seconds on the item at (12, -20) clicks menu exactly once.
            Run(2.2f);
            Assert.Equal(1, menu);
            Assert.Equal(0, retry);
        }

        [Fact]
        public void PickerButtonSetsTheBlendModeThatTheDemoObjectTakes()
        {
            GameObject picker = new GameObject("Picker");
            // Built inactive so all 26 buttons and their labels exist before the picker component
            // first runs on SetActive(true).
            picker.SetActive(false);
            for (int i = 0; i < 26; i++)
            {
                GameObject button = new GameObject("Button" + i);
                button.transform.SetParent(picker.transform);
                button.AddComponent<Image>();
                button.AddComponent<Button>();
                new GameObject("Label").transform.SetParent(button.transform);
                button.transform.GetChild(0).gameObject.AddComponent<Text>();
            }
            picker.AddComponent<DemoBlendModePicker>();
            picker.SetActive(true);
            GameObject demo = new GameObject("Demo");
            demo.SetActive(false);
            demo.AddComponent<Renderer>();
            demo.AddComponent<BlendModeEffect>();
            demo.AddComponent<DemoObject>();
            demo.SetActive(true);
            World.Step(Frame);

            Button darken = picker.transform.GetChild(1).GetComponent<Button>();
            Assert.Equal("Linear Burn", picker.transform.GetChild(4).GetComponentInChildren<Text>().text);
            darken.onClick.Invoke();
            Assert.Equal(BlendMode.Darken, DemoBlendModePicker.SelectedBlendMode);
            Assert.Equal(Color.green, darken.GetComponent<Image>().color);
            Assert.Equal(Color.white, picker.transform.GetChild(8).GetComponent<Image>().color);
            // The demo object takes the selected mode only on a later frame, hence the step before
            // the renderer checks.
            World.Step(Frame);
            Assert.True(demo.GetComponent<Renderer>().material.IsKeywordEnabled("BmDarken"));
            Assert.Equal(BlendMode.Darken, demo.GetComponent<BlendModeEffect>().BlendMode);
        }
    }
}
