using UnityEngine;

/// <summary>
/// A flying effect that hits: it carries its shooter, the skill (none for a plain shot) and the
/// round it was shot in, and stops once it has hit.
/// </summary>
public sealed class FlyBinder : DecorateBehaviour
{
	private Soldier owner;
	public Soldier.Skill skill;
	public int round;

	public static FlyBinder Decorate(GameObject go)
	{
		FlyBinder binder = go.GetComponent<FlyBinder>();
		return binder != null ? binder : DecorateBehaviour.Decorate<FlyBinder>(go);
	}

	public Soldier Owner
	{
		get { return owner; }
	}

	public bool IsEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	public void SetOwner(Soldier owner)
	{
		this.owner = owner;
	}

	public void OnHit(Soldier target)
	{
		IsEnabled = false;
	}
}
