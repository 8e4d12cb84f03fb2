namespace DCM
{
    /// <summary>
    /// Set of common shader properties for shader conversion
    /// </summary>
    [System.Serializable]
    public enum CommonShaderProperties
    {
        /// <summary>
        /// Members are spelled exactly as shader property names, so ToString() returns the property
        /// string.
        /// </summary>
        _MainTex,
        _BumpMap,
        _Cube,
        _DecalTex,
        _Detail,
        _ParallaxMap,
        Other
    }

}
