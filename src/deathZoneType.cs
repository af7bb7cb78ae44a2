/// <summary>
/// What a death zone stands for; every type kills the same way.
/// </summary>
public enum deathZoneType
{
    Normal,
    Water
}
