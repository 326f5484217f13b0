/// <summary>
/// The ground rule PlacementSystem checks before placing a TowerData.
/// </summary>
public enum PlacementType
{
    Tower,
    Unit,
    Spell
}
