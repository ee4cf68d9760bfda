/// <summary>
/// Gear row kinds: sword, shield, helm per player; mode marks the play row.
/// </summary>
public enum ItemType {
	sword,
	shield,
	helm,
	mode
}
