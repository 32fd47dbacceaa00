/*
 * Keeps nine fixed nine-element int arrays and returns one by number through GetMask; mask1 is all
 * zeros, and mask2 to mask9 each hold 0 through 8 once in differing orders.
 */
using UnityEngine;

public class Mask {
	public int[] mask1 = new int[]{0,0,0,0,0,0,0,0,0};
	public int[] mask2 = new int[]{2,6,0,1,3,4,5,7,8};
	public int[] mask3 = new int[]{2,4,6,0,1,3,5,7,8};
	public int[] mask4 = new int[]{1,3,5,7,0,2,4,6,8};
	public int[] mask5 = new int[]{1,2,4,6,7,0,3,5,8};
	public int[] mask6 = new int[]{1,2,3,5,6,7,0,4,8};
	public int[] mask7 = new int[]{1,2,3,4,5,6,7,0,8};
	public int[] mask8 = new int[]{0,1,2,3,5,6,7,8,4};
	public int[] mask9 = new int[]{0,1,2,3,4,5,6,7,8};

	/// <summary>
	/// Index 1 to 9 returns the matching field and any other value returns null. The stored array
	/// itself is returned, so a caller's edits persist.
	/// </summary>
	public int[] GetMask(int index){
		switch(index){
			case 1: return mask1;
			case 2: return mask2;
			case 3: return mask3;
			case 4: return mask4;
			case 5: return mask5;
			case 6: return mask6;
			case 7: return mask7;
			case 8: return mask8;
			case 9: return mask9;
			default : return null;
		}
	}
}
