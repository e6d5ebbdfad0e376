/// <summary>
/// Contract for an object that moves by an Index2 delta and decides whether an item may be used.
/// </summary>
public interface Controllable {
	void Move(Index2 moveDelta);
	bool CanUseItem(Item item);
}
