/*
 * Loads three boss materials once in Awake and puts them on the head, hat and Yongquan renderers
 * according to the fight step. Any renderer left unassigned is skipped.
 */
using UnityEngine;

public class BossStatus : MonoBehaviour {
	public SkinnedMeshRenderer Head;
	public MeshRenderer Hat;
	public MeshRenderer Yongquan;

	private Material normal;
	private Material angry;
	private Material hurt;

	private void Awake()
    {
		normal = ResourceManager.Instance.GetMaterial("S_023_boss new 1", true);
		angry  = ResourceManager.Instance.GetMaterial("S_023_boss new 2", true);
		hurt   = ResourceManager.Instance.GetMaterial("S_023_boss new 3", true);
	}
	/// <summary>
	/// Step 0 sets all three to normal. Step 1 makes only the head angry. Step 2 makes all three
	/// angry. Step 3 gives the head the hurt material and leaves the other two angry. Any other
	/// value changes nothing.
	/// </summary>
	public void SetStep(int Step)
    {
		if(0 == Step)
        {
			if(Head)
				Head.material = normal;
			if(Hat)
				Hat.material = normal;
			if(Yongquan)
				Yongquan.material = normal;
		}
		else if(1 == Step)
        {
			if(Head)
				Head.material = angry;
			if(Hat)
				Hat.material = normal;
			if(Yongquan)
				Yongquan.material = normal;
		}
		else if(2 == Step)
        {
			if(Head)
				Head.material = angry;
			if(Hat)
				Hat.material = angry;
			if(Yongquan)
				Yongquan.material = angry;
		}
		else if(3 == Step)
        {
			if(Head)
				Head.material = hurt;
			if(Hat)
				Hat.material = angry;
			if(Yongquan)
				Yongquan.material = angry;
		}
	}
}
