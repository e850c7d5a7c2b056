/*
 * Pools a shield icon whose two sprites always share one sprite name. Start shows the sprites and
 * starts the In animation state; Despawn hides them, resets the animation and parks the object
 * under the recycle manager.
 */
using UnityEngine;

public class DRRecycleShieldIcon
{
	public DRRecycleShieldIcon(GameObject obj)
	{
		Obj = obj;
		MyTransform = obj.transform;
		// FindChild returns null when no child has that name, so a renamed child makes this line
		// throw.
		MainSprite = MyTransform.FindChild("MainSprite").GetComponent<UISprite>();
		SubSprite = MyTransform.FindChild("SubSprite").GetComponent<UISprite>();
		Anim = obj.GetComponent<DRShieldSkillIconAnim>();
		Obj.SetActive(false);
	}

	public GameObject Obj { get; protected set; }
	public Transform MyTransform { get; protected set; }
	public UISprite MainSprite { get; protected set; }
	public UISprite SubSprite { get; protected set; }
	public DRShieldSkillIconAnim Anim { get; protected set; }

	public void SetSpriteName(string name)
	{
		MainSprite.spriteName = name;
		SubSprite.spriteName = name;
	}

	public void Start()
	{
		Obj.SetActive(true);

		MainSprite.enabled = true;
		SubSprite.enabled = true;
		Anim.enabled = true;

		Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.In);
	}

	public void Despawn()
	{
		MainSprite.enabled = false;
		SubSprite.enabled = false;

		Anim.Reset();
		Anim.enabled = false;

		MyTransform.parent = DRObjectRecycleManager.Inst.transform;
		Obj.SetActive(false);
	}

	public void Destroy()
	{
		MainSprite = null;
		SubSprite = null;
		Anim = null;
		MyTransform = null;

		GameObject.Destroy(Obj);
		Obj = null;
	}
}
