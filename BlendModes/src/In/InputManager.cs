/*
 * Turns Unity's per-frame input into TouchEx objects and broadcasts them both as C# events and as
 * string-named notifications. On touch devices, each Unity touch is matched to a tracked TouchEx
 * by finger id through its Began, Moved, Stationary and Ended or Canceled phases. With no touches,
 * the left mouse button is treated as a single touch. Each Update then scans the key codes for up
 * and down transitions. Two notifications switch off and on only the string-named broadcasts, and
 * a level load drops every tracked touch. The remaining members wrap Unity queries for keys,
 * buttons, axes, the cursor and secondary-touch sticks.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using Alrafen;

namespace In
{
    public class MouseButtonEventArgs
    {
        public MouseButtons button;
        public KeyState state;
    }

    public class MouseMoveEventArgs
    {
        public Vector3 position;
        public Vector3 delta;
    }

    // input manager
    [AddComponentMenu("Alrafen/Managers/Input")]
    public class InputManager : Manager
    {
        /// <summary>
        /// Receives the cursor position in screen pixels whenever it moves; it is raised only on
        /// frames with no real touches.
        /// </summary>
        public delegate void MouseMoveHandler(float x, float y);
        public event MouseMoveHandler OnMouseMove;

        public delegate void TouchStartHandler(TouchEx touch);       
        public event TouchStartHandler OnTouchStart;

        public delegate void TouchMoveHandler(TouchEx touch);
        public event TouchMoveHandler OnTouchMove;

        /// <summary>
        /// One delegate type serves both OnTouchPress, raised each frame a touch is held, and
        /// OnTouchEnd, raised once when a touch ends.
        /// </summary>
        public delegate void TouchEndHandler(TouchEx touch);        
        public event TouchEndHandler OnTouchPress;
        public event TouchEndHandler OnTouchEnd;
       
        /// <summary>
        /// The touches currently held. Entries are added on start and removed on end, and the same
        /// objects go to listeners and out through Touches.
        /// </summary>
        private List<TouchEx> _touches = new List<TouchEx>();

        /// <summary>
        /// Its z of 1 never equals Input.mousePosition, whose z is 0, so the first mouse frame
        /// always counts as a move.
        /// </summary>
        private Vector3 _oldMousePosition = new Vector3(-1, -1, 1);
        /// <summary>
        /// Holds the id of the most recently started touch, or -1 after any touch ends or the list
        /// is cleared.
        /// </summary>
        private int _currentTouchID = -1;

        /// <summary>
        /// Gates SendingNotifications only; the C# events above fire either way.
        /// </summary>
        private bool _disableSendingNotifications;

        public InputManager()
        {
        }

        public override void Initialize(params object[] parameters)
        {
            Debug.Log("InputManager::Initialize()");

            // Removed again in DeInitialize. While subscribed, each level load clears stale
            // touches.
            Game.Instance.OnLevelLoaded += LevelLoaded;
            _disableSendingNotifications = false;

            // These names must match the senders' strings exactly, including their spelling.
            Notifications.AddListener("DisableInputNofitication", DisableSendingNotifications);
            Notifications.AddListener("EnableInputNofitication", EnableSendingNotifications);

            base.Initialize(parameters);
        }

        public override void DeInitialize()
        {
            Debug.Log("InputManager::DeInitialize()");
            Game.Instance.OnLevelLoaded -= LevelLoaded;
            
            Notifications.RemoveListener("DisableInputNofitication", DisableSendingNotifications);
            Notifications.RemoveListener("EnableInputNofitication", EnableSendingNotifications);
            
            base.DeInitialize();
        }

        protected void DisableSendingNotifications()
        {
            _disableSendingNotifications = true;
        }

        protected void EnableSendingNotifications()
        {
            _disableSendingNotifications = false;
        }

        protected override void ManagerLateUpdate()
        {
        }

        protected override void ManagerUpdate()
        {
            if (Input.touchCount > 0)
            {
                // Touches are matched to tracked entries by fingerId, not by index, because
                // indices shift as fingers lift. A later phase for a finger that was never tracked
                // is ignored.
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            TouchEx touchEx = new TouchEx(touch.fingerId, touch.position.x, touch.position.y);
                            _touches.Add(touchEx);
                            _currentTouchID = touch.fingerId;

                            if (this.OnTouchStart != null)
                            {
                                this.OnTouchStart(touchEx);
                            }
                            SendingNotifications<TouchEx>("OnTouchStart", touchEx);
                            break;
                        // Canceled falls through to Ended, so a cancelled touch is reported as a
                        // normal end.
                        case TouchPhase.Canceled:
                        case TouchPhase.Ended:
                            foreach (TouchEx touchTracked in _touches)
                            {
                                if (touchTracked.ID == touch.fingerId)
                                {
                                    if (this.OnTouchEnd != null)
                                    {
                                        this.OnTouchEnd(touchTracked);
                                    }

                                    SendingNotifications<TouchEx>("OnTouchEnd", touchTracked);
                                    // Removing inside the foreach works only because the break
                                    // leaves the loop before the enumerator advances.
                                    _touches.Remove(touchTracked);
                                    // Reset even when a different finger was the most recent one.
                                    _currentTouchID = -1;
                                    break;
                                }
                            }
                            break;
                        case TouchPhase.Moved:
                            foreach (TouchEx touchTracked in _touches)
                            {
                                if (touchTracked.ID == touch.fingerId)
                                {
                                    touchTracked.Update(touch.position.x, touch.position.y);
                                    if (this.OnTouchMove != null)
                                    {
                                        this.OnTouchMove(touchTracked);
                                    }
                                    SendingNotifications<TouchEx>("OnTouchMove", touchTracked);
                                    // The Moved phase sends both the move and the press
                                    // notifications but raises only OnTouchMove. The Stationary
                                    // phase raises OnTouchPress.
                                    SendingNotifications<TouchEx>("OnTouchPress", touchTracked);
                                    break;
                                }
                            }

                            break;
                        case TouchPhase.Stationary:
                            foreach (TouchEx touchTracked in _touches)
                            {
                                if (touchTracked.ID == touch.fingerId)
                                {
                                    SendingNotifications<TouchEx>("OnTouchPress", touchTracked);
                                    if (this.OnTouchPress != null)
                                    {
                                        this.OnTouchPress(touchTracked);
                                    }
                                    break;
                                }
                            }
                            break;
                    }
                }

            }
            else
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // A press of the left button first ends any leftover touches, so at most one
                    // mouse touch exists.
                    if (_touches.Count > 0)
                    {
                        foreach (TouchEx touch in _touches)
                        {
                            if (OnTouchEnd != null)
                            {
                                OnTouchEnd(touch);
                            }
                            SendingNotifications<TouchEx>("OnTouchEnd", touch);

                            if (_currentTouchID == touch.ID)
                            {
                                _currentTouchID = -1;
                            }
                        }
                        _touches.Clear();
                    }
                    
                    // The list is always empty at this point, so the mouse touch always gets id 0.
                    TouchEx touchStart = new TouchEx(_touches.Count, Input.mousePosition.x, Input.mousePosition.y);
                    _currentTouchID = touchStart.ID;
                    _touches.Add(touchStart);

                    if (OnTouchStart != null)
                    {
                        OnTouchStart(touchStart);
                    }
                    SendingNotifications<TouchEx>("OnTouchStart", touchStart);
                }

                // For example, a cursor moving from (100,50) to (103,54) fires OnMouseMove with
                // (103,54). Each tracked touch is then updated from a step of 5 pixels.
                if (_oldMousePosition != Input.mousePosition)
                {
                    if (OnMouseMove != null)
                    {
                        OnMouseMove(Input.mousePosition.x, Input.mousePosition.y);
                    }

                    foreach (TouchEx touch in _touches)
                    {
                        touch.Update(Input.mousePosition.x, Input.mousePosition.y);

                        SendingNotifications<TouchEx>("OnTouchMove", touch);
                        if (OnTouchMove != null)
                        {
                            OnTouchMove(touch);
                        }
                    }

                    _oldMousePosition = Input.mousePosition;
                }

                // Press goes out every frame a touch is tracked, including the frame it starts and
                // the frame it ends below.
                foreach (TouchEx touch in _touches)
                {
                    SendingNotifications<TouchEx>("OnTouchPress", touch);
                    if (OnTouchPress != null)
                    {
                        OnTouchPress(touch);
                    }
                }

                // A touch also ends when the cursor leaves the screen rectangle, for example at x
                // = -1 or beyond Screen.width, even with the button still held.
                if ((Input.GetMouseButtonUp(0)) ||
                    (Input.mousePosition.x < 0 || Input.mousePosition.y < 0 || Input.mousePosition.x > Screen.width || Input.mousePosition.y > Screen.height))
                {
                    if (_touches.Count > 0)
                    {
                        foreach (TouchEx touch in _touches)
                        {
                            if (OnTouchEnd != null)
                            {
                                OnTouchEnd(touch);
                            }
                            SendingNotifications<TouchEx>("OnTouchEnd", touch);

                            if (_currentTouchID == touch.ID)
                            {
                                _currentTouchID = -1;
                            }
                        }

                        _touches.Clear();
                    }
                }
            }

            // Runs every frame in both touch mode and mouse mode.
            CheckForKeyEvents();
        }

        protected override void ManagerFixedUpdate()
        {
        }

        private void CheckForKeyEvents()
        {
            // Key codes are not contiguous, so each defined value is checked rather than 0..count-1.
            foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
            {
                // If a key goes both up and down in one frame, only the up notification is sent.
                if (Input.GetKeyUp(key))
                {
                    SendingNotifications<KeyCode>("OnKeyUpEvent", key);
                }
                else
                {
                    if (Input.GetKeyDown(key))
                    {
                        SendingNotifications<KeyCode>("OnKeyDownEvent", key);
                    }
                }
            }

        }

        private void LevelLoaded(int level)
        {
            // Ignores the level number. Clear raises no OnTouchEnd and sends no notifications, so
            // listeners never see an end for the dropped touches.
            Clear();
        }

        public void Clear()
        {
            _currentTouchID = -1;
            _touches.Clear();
        }

        /// <summary>
        /// Checks held, then down, then up for a named virtual button, and the first test that is
        /// true decides the result.
        /// </summary>
        public KeyState GetVirtualKeyState(string key)
        {
            if (Input.GetButton(key))
            {
                return KeyState.Press;
            }

            if (Input.GetButtonDown(key))
            {
                return KeyState.Down;
            }

            if (Input.GetButtonUp(key))
            {
                return KeyState.Up;
            }

            return KeyState.None;
        }

        public float GetVirtualAxis(string axis)
        {
            return Input.GetAxis(axis);
        }

        public float GetVirtualAxisRaw(string axis)
        {
            return Input.GetAxisRaw(axis);
        }

        /// <summary>
        /// Maps a secondary touch inside a square that starts at zeroX and is secondaryTouchHeight
        /// wide onto -1..1 on both axes, with y flipped. For example, with height 400, zeroX 0 and
        /// a touch at (300,100): x = 300/400*2-1 = 0.5 and y = -(100/400*2-1) = 0.5. Only x is
        /// range-checked, and the first touch inside that range wins. With none, the result is
        /// zero.
        /// </summary>
        public Vector2 GetStick(float zeroX, float zeroY)
        {
            if (AndroidInput.secondaryTouchEnabled)
            {
                for (int i = 0; i < AndroidInput.touchCountSecondary; ++i)
                {
                    var pos = AndroidInput.GetSecondaryTouch(i).position;

                    // we dont use stick so exit
                    if ((pos.x < zeroX) || (pos.x > zeroX + AndroidInput.secondaryTouchHeight))
                        continue;

                    return new Vector2(((pos.x - zeroX) / AndroidInput.secondaryTouchHeight) * 2.0f - 1.0f,
                                       (((pos.y - zeroY) / AndroidInput.secondaryTouchHeight) * 2.0f - 1.0f) * -1.0f);

                }
            }

            return Vector2.zero;
        }

        public Vector2 LeftStick
        {
            get
            {
                return GetStick(0, 0);
            }
        }

        public Vector2 RightStick
        {
            get
            {
                // Places the square against the right edge: width 1000 and height 400 give zeroX
                // 600, covering x from 600 to 1000.
                return GetStick(AndroidInput.secondaryTouchWidth - AndroidInput.secondaryTouchHeight, 0);
            }
        }

        /// <summary>
        /// Sending of notifications methods. 
        /// </summary>

        public void SendingNotifications<T>(string notification, T arg)
        {
            // Notifications<T> is a separate static type for each T, so a listener must register
            // under the same argument type to receive these.
            if (!_disableSendingNotifications)
            {
                Notifications<T>.Invoke(notification, arg);
            }
        }

        public void SendingNotifications<T, U>(string notification, T arg1, U arg2)
        {
            if (!_disableSendingNotifications)
            {
                Notifications<T, U>.Invoke(notification, arg1, arg2);
            }
        }

        // returns key state such as KeyState.Press, KeyState.Down and KeyState.Up
        public KeyState GetKeyState(KeyCode key)
        {
            // Uses the same held, then down, then up order as GetVirtualKeyState, but for a
            // KeyCode.
            if (Input.GetKey(key))
            {
                return KeyState.Press;
            }

            if (Input.GetKeyDown(key))
            {
                return KeyState.Down;
            }

            if (Input.GetKeyUp(key))
            {
                return KeyState.Up;
            }

            return KeyState.None;
        }

        public bool IsAnyKeyPressed()
        {
            return Input.anyKey;
        }

        public bool IsAnyKeyDown()
        {
            return Input.anyKeyDown;
        }

        public KeyState GetMouseButtonState(MouseButtons mouseButton)
        {
            // Casts to Unity's button index (0 left, 1 right, 2 middle), so the MouseButtons
            // values must follow that numbering.
            if (Input.GetMouseButton((int)mouseButton))
            {
                return KeyState.Press;
            }

            if (Input.GetMouseButtonDown((int)mouseButton))
            {
                return KeyState.Down;
            }

            if (Input.GetMouseButtonUp((int)mouseButton))
            {
                return KeyState.Up;
            }

            return KeyState.None;
        }

        public Vector3 GetMousePosition()
        {
            return Input.mousePosition;
        }

        public bool ShowMouse
        {
            get { return Cursor.visible; }
            set { Cursor.visible = value; }
        }

        public bool LockMouse
        {
            get { return Cursor.lockState == CursorLockMode.Locked; }
            // Setting false returns to CursorLockMode.None, not Confined.
            set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; }
        }

        public List<TouchEx> Touches
        {
            get
            {
                // Returns the live list, which the manager changes during each Update.
                return _touches;
            }
        }

        public bool IsMultiTouchEnabled()
        {
            return Input.multiTouchEnabled;
        }

        public bool IsGyroEnabled()
        {
            // Reports hardware support only and does not switch the gyroscope on.
            return SystemInfo.supportsGyroscope;
        }
    }
}
