/*
 * Holds a tile's pivots, turn angle, flip mode and rear flag; the intro subclass stores its last
 * constructed instance statically.
 */
using UnityEngine;

public class TileLoop : MonoBehaviour {
	public PivotContainer tilePivot;
	
	public enum FlipType {
		FlipX,
		FlipY,
		FlipXY,
		NoFlip
	}
	public float rotationY;
	public FlipType flipType = FlipType.FlipX;
	
	public bool allowedOnRear = true;
}

public class TileLoopIntro : TileLoop {
	public static TileLoopIntro current;
	
	public TileLoopIntro() {
		current = this;
	}
}
