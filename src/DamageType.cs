/// <summary>
/// Kinds of damage; Health keeps one multiplier for each.
/// </summary>
public enum DamageType
{
    Blunt,
    Sharp,
    Magic,
    Fire,
    Water,
    Toxic
}
