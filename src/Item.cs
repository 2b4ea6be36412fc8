/*
 * Data asset for a carryable item, created from the asset menu, holding its title, type, slot
 * type, sprites and pickup sound.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/Item", order = 2)]
public class Item : ScriptableObject {

	public string title;
    public ItemType itemType;
    public SlotType slotType;
	public Sprite spriteUI;
	public Sprite spriteGround;
	public AudioClip pickupSound;

}
