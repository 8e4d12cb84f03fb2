namespace BlendModes
{
    /// <summary>
    /// Defines the 3 methods of grabbing the background of the UI.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>
        /// A graphic-level grab pass is used to grab the background behind each Blend Graphic individually.
        /// This configuration uses up to 1 grab pass per Blend Graphic.
        /// </summary>
        Grab,

        /// <summary>
        /// The Blend Camera is used to capture an image from the camera, and all Blend graphics will grab this image.
        /// This configuration is slightly more performant, as it will only use 1 grab pass no matter how many Blend Graphics are being drawn.
        /// </summary>
        UnifiedGrab,

        /// <summary>
        /// Each grab after each render in the Rendering Path call OnRenderImage, which filters the image with the appropriate methods.
        /// </summary>
        Framebuffer
    }

    /// <summary>
    /// Defines the general behaviour of the Blend Mask.
    /// </summary>
    public enum MaskBehaviour
    {
        /// <summary>
        /// Uses a boolean system, where the alpha of the Blend Graphic is multiplied by the grayscale intensity of the masks source image.
        /// </summary>
        Cutout,

        /// <summary>
        /// Uses the exact same process as Cutout, but only renders pixels within the masking area.
        /// </summary>
        Normal,
    }

    /// <summary>
    /// Defines type of dynamically batched object
    /// </summary>
    public enum ObjectType
    {
        /// <summary>
        /// Unity serializes enums as ints. Unknown is 0, the default, and reordering members
        /// changes stored values.
        /// </summary>
        Unknown,
        UIDefault,
        UIDefaultFont,
        SpriteDefault,
        MeshDefault,
        ParticleDefault,
        ScreenOverlay
    }

    /// <summary>
    /// Defines the rules for what will be rendered by the Blend Mask.
    /// </summary>
    public enum MaskMode
    {
        /// <summary>
        /// Disabled is 0, the default for an unset mask mode. Adding members anywhere but the end
        /// shifts the serialized values of those after it.
        /// </summary>
        Disabled,
        /// <summary>
        /// Same as writing "Stencil" in a shaders pass.
        /// </summary>
        NothingButMask,
        /// <summary>
        /// Same as writing "Stencil NotEqual 0" in a shaders pass.
        /// </summary>
        EverythingButMask,
    }

    /// <summary>
    /// The layer blend modes; BlendMaterials makes the shader keyword "Bm" plus the name.
    /// </summary>
    public enum BlendMode
    {
        Normal, Darken, Multiply, ColorBurn, LinearBurn, DarkerColor, Lighten, Screen, ColorDodge, LinearDodge,
        LighterColor, Overlay, SoftLight, HardLight, VividLight, LinearLight, PinLight, HardMix, Difference,
        Exclusion, Subtract, Divide, Hue, Saturation, Color, Luminosity
    }
}
