/// <summary>
/// Pickup kinds a CollectableObject returns from GetCollectable; Ruby is 0.
/// </summary>
public enum CollectableType
{
	Ruby,
	SlotMachine,
	Key,
	MemoryFragment,
}
