using UnityEngine;

public class SlideData {
	public SlideDirection direction; //The direction the player swiped the board
	public float distance; //The distance from the starting position to the current position
	public Vector2 boardPos; //Current slide position on board
	public IUserInputData userData; //data used for getting slide info
    public BlockElementController elementController; //In case the stash was being used

	public SlideData() {
		
	}
}
