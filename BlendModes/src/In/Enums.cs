namespace In
{
    /// <summary>
    /// None is 0, so a fresh KeyState starts reset. In MouseButtons, Left, Right and Middle are 0,
    /// 1 and 2, matching Unity's Input.GetMouseButton indices.
    /// </summary>
    public enum KeyState
    {
        /// <summary>
        /// Reset state
        /// </summary>
        None,
        /// <summary>
        /// A key has been pressed and will only be active on the first frame that the key is pressed.
        /// </summary>
        Down,
        /// <summary>
        /// Continue to register another key press after the first frame.
        /// </summary>
        Press,
        /// <summary>
        /// Releted to press a key.Register a key has stop be pressed.
        /// </summary>
        Up
    }


    /// <summary>
    /// Code Buttons for mouse
    /// </summary>
    public enum MouseButtons
    {
        /// <summary>
        /// State of the left mouse button
        /// </summary>
        Left,
        /// <summary>
        /// State of the right mouse button
        /// </summary>
        Right,
        /// <summary>
        /// State of the middle mouse button
        /// </summary>
        Middle
    }
}
