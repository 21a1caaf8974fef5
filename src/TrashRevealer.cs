/*
 * Sets the pile's touch flag while the pointer is held on this collider, and treats leaving the
 * collider as a release.
 */
using UnityEngine;

public class TrashRevealer : MonoBehaviour {

	public HandManager trashPile;

	void OnMouseDown()
	{
		trashPile.touchDownOnCard = true;
	}
	void OnMouseUp()
	{
		trashPile.touchDownOnCard = false;
	}
	void OnMouseExit()
	{
		trashPile.touchDownOnCard = false;
	}
}
