/// <summary>
/// Controls the enumies waver's types
/// </summary>
public enum WaveType
{
    /// <summary>
    /// _HighRate is value 0 and therefore the default wave type.
    /// </summary>
    _HighRate,
    _LowRate,
}
