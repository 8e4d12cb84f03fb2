/*
 * Exercises the input layer against the StandIn world: commands that map named keys, buttons and
 * axes to actions, controllers that hold and swap command sets, the InputManager that turns the
 * mouse and keys into touch events and notifications, and the touch records that track speed,
 * state and path. Each test drives World by setting raw input and stepping frames, then asserts
 * what the commands or the manager report. Down and up states are checked across steps, so the
 * assertions depend on the order of the Set calls and the World.Step calls.
 */
using System.Collections.Generic;
using Alrafen;
using Alrafen.In;
using In;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class InputTests : WorldTest
    {
        /// <summary>
        /// The base WorldTest clears only the bool, int and string notification tables, so the
        /// TouchEx and KeyCode tables are cleared here or listeners from an earlier test would
        /// still fire.
        /// </summary>
        public InputTests()
        {
            Notifications<TouchEx>.Clear();
            Notifications<KeyCode>.Clear();
        }

        [Fact]
        public void CommandsReadKeysButtonsAndTheStrongestAxis()
        {
            Command jump = new Command("space", "jump");
            Command fire = new Command(new List<string> { "Fire1", "Fire2" }, "fire");
            Command steer = new Command(new List<string> { "Horizontal", "Stick" }, "steer");
            World.SetKey(KeyCode.Space, true);
            World.SetButton("Fire2", true);
            World.SetAxis("Horizontal", 0.5f);
            World.SetAxis("Stick", -0.8f);
            World.Step(Frame);
            Assert.True(jump.GetKeyDown() && jump.GetKey());
            Assert.True(fire.GetButtonDown() && fire.GetButton());
            // Both axes feed one command, and the one with the larger magnitude wins with its sign
            // kept: |−0.8| beats 0.5, so the result is −0.8, not the sum or the first listed axis.
            Assert.Equal(-0.8f, steer.GetAxis());
            // On a second frame with the key still held the down edge is gone, while GetKey stays
            // true.
            World.Step(Frame);
            Assert.False(jump.GetKeyDown());
            World.SetKey(KeyCode.Space, false);
            World.SetButton("Fire2", false);
            World.Step(Frame);
            Assert.True(jump.GetKeyUp() && fire.GetButtonUp());
            // A command whose name no input was set for reads as not pressed.
            Assert.False(new Command("none").GetKey());
        }

        [Fact]
        public void AxisCommandsActAsHeldButtons()
        {
            CommandFalsingButtonPerAxis trigger = new CommandFalsingButtonPerAxis("Trigger", "shoot");
            CommandFalsingButtonPerAxisPS4 ps4 = new CommandFalsingButtonPerAxisPS4("R2", "shoot");
            // No frame is stepped here, so the axis-backed commands read the axis value at the
            // moment they are called.
            World.SetAxis("Trigger", -0.4f);
            World.SetAxis("R2", -0.2f);
            // By these values the plain variant counts a negative axis (−0.4) as held and a
            // positive one (0.2) as not, while the PS4 variant does the opposite for −0.2 and 0.1.
            Assert.True(trigger.GetKey());
            Assert.False(ps4.GetKey());
            World.SetAxis("Trigger", 0.2f);
            World.SetAxis("R2", 0.1f);
            Assert.False(trigger.GetKey());
            Assert.True(ps4.GetKey());
            // Edge queries are not supported on these axis commands: they return false and leave a
            // log line instead.
            Assert.False(trigger.GetButtonDown() || ps4.GetKeyDown());
            Assert.Contains(Log, line => line.Contains("GetButtonDown doesnt work"));
        }

        [Fact]
        public void ControllersSwitchTheirCommands()
        {
            Command jump = new Command("space", "jump"), shoot = new Command("x", "shoot");
            CommandController one = new CommandController(), two = new CommandController();
            one.AddCommand(jump);
            two.AddCommand(shoot);
            // The swap goes both ways, and afterwards each controller holds only the other's
            // former commands.
            one.SwitchControllerCommands(two);
            Assert.Same(shoot, one.GetCommand("shoot"));
            Assert.Null(one.GetCommand("jump"));
            Assert.Same(jump, two.GetCommand("jump"));
        }

        [Fact]
        public void InputManagerTurnsTheMouseAndKeysIntoTouchAndKeyEvents()
        {
            StartMainGame();
            InputManager input = Game.AddManager<InputManager>();
            List<string> events = new List<string>(), notified = new List<string>();
            input.OnTouchStart += t => events.Add("start");
            input.OnTouchMove += t => events.Add("move");
            input.OnTouchEnd += t => events.Add("end");
            // OnTouchPress has only a notification form in this test, so all four touch phases are
            // heard through the TouchEx table, each listener adding the name it was registered
            // under.
            foreach (string name in new[] { "OnTouchStart", "OnTouchMove", "OnTouchPress", "OnTouchEnd" })
            {
                string n = name;
                Notifications<TouchEx>.AddListener(n, t => notified.Add(n));
            }
            Notifications<KeyCode>.AddListener("OnKeyDownEvent", k => notified.Add("down " + k));
            Notifications<KeyCode>.AddListener("OnKeyUpEvent", k => notified.Add("up " + k));

            World.SetMousePosition(new Vector3(100, 100, 0));
            World.SetMouseButton(0, true);
            World.SetKey(KeyCode.A, true);
            // Over three frames the mouse presses at (100,100), drags to (150,100) and releases;
            // the C# events are expected to report one start, two moves and one end across them.
            World.Step(Frame);
            World.SetMousePosition(new Vector3(150, 100, 0));
            World.Step(Frame);
            World.SetMouseButton(0, false);
            World.SetKey(KeyCode.A, false);
            World.Step(Frame);
            Assert.Equal(new[] { "start", "move", "move", "end" }, events);
            Assert.Contains("OnTouchStart", notified);
            Assert.Contains("OnTouchMove", notified);
            Assert.Contains("OnTouchPress", notified);
            Assert.Contains("OnTouchEnd", notified);
            Assert.Contains("down A", notified);
            Assert.Contains("up A", notified);

            notified.Clear();
            // After this notification the manager still raises its C# events but sends no
            // notifications, so a new press adds "start" while notified stays empty.
            Notifications.Invoke("DisableInputNofitication");
            World.SetMouseButton(0, true);
            World.Step(Frame);
            Assert.Equal("start", events[events.Count - 1]);
            Assert.Empty(notified);
            Assert.Single(input.Touches);
            // Loading a scene drops the touch being held.
            SceneManager.LoadScene(1);
            Assert.Empty(input.Touches);

            // A secondary touch drives the virtual sticks: at x 550 the right stick reads (0.5, 0)
            // and the left stick stays at zero.
            World.SetSecondaryTouches(new Touch { position = new Vector2(550, 100) });
            Assert.Equal(new Vector2(0.5f, 0), input.RightStick);
            Assert.Equal(Vector2.zero, input.LeftStick);
        }

        /// <summary>
        /// Exposes the protected speed and state fields of TouchEx; the parameterless form starts
        /// touch 3 at (0,0), and the other form gives only an id.
        /// </summary>
        class ProbeTouch : TouchEx
        {
            public ProbeTouch() : base(3, 0, 0) { }
            public ProbeTouch(int id) : base(id) { }
            public float Speed { get { return motion_speed; } }
            public int State { get { return state; } }
        }

        [Fact]
        public void TouchesMeasureSpeedStateDistanceAndAngle()
        {
            // The 0.1 s step sets the frame time that speed is measured against.
            World.Step(0.1f);
            ProbeTouch touch = new ProbeTouch();
            touch.Update(3, 4);
            // From (0,0) to (3,4) is 5 units in 0.1 s, which gives 50 units per second, and a
            // rising speed counts as accelerating.
            Assert.Equal(50f, touch.Speed, 3);
            Assert.Equal(TouchEx.TOUCH_ACCELERATING, touch.State);
            // The first stop zeroes the speed and marks the touch decelerating; only a second stop
            // brings it to stopped.
            touch.Stop();
            Assert.Equal(0f, touch.Speed);
            Assert.Equal(TouchEx.TOUCH_DECELERATING, touch.State);
            touch.Stop();
            Assert.Equal(TouchEx.TOUCH_STOPPED, touch.State);
            Assert.False(touch.IsMoving());
            // The path is expected to hold four points after the start, one update and two stops.
            Assert.Equal(4, touch.Path.Count);
            ProbeTouch byId = new ProbeTouch(4);
            // A touch made from an id alone reports speed 0 on its first update, even after a
            // 500-unit jump.
            byId.Update(300, 400);
            Assert.Equal(0f, byId.Speed);

            TouchPoint origin = new TouchPoint(0, 0, 0);
            Assert.Equal(5f, origin.GetDistance(3, 4));
            Assert.Equal(25f, origin.GetDistanceSqr(new TouchPoint(3, 4, 0)));
            // Angles run from the origin point to the given one but not in the usual sense: a
            // point to the right gives π, one above gives π/2 and one below gives 270 degrees, so
            // degrees fall in 0 to 360.
            Assert.Equal(System.Math.PI, origin.GetAngle(1, 0), 4);
            Assert.Equal(System.Math.PI / 2, origin.GetAngle(0, 1), 4);
            Assert.Equal(270f, origin.GetAngleDegrees(0, -1), 3);
        }
    }
}
