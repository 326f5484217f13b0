/// <summary>
/// Damage-over-time effects a bullet can leave; Health maps each to a DamageType.
/// </summary>
public enum Effect
{
    None,
    Bleed,
    Burn,
    Poison,
    Curse,
    Shock,
    Drowning
}
