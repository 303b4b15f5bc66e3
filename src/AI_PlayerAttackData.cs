/// <summary>
/// Records one player hit (which player, weapon, damage, target and time) so the defender logic can
/// count recent attacks.
/// </summary>
public class AI_PlayerAttackData
{
	public int PlayerID;

	public Weapon_Base Weapon;

	public float Damage;

	public GameObject_Base Target;

	public float HitTime;

	public AI_PlayerAttackData (int id, Weapon_Base weapon, float damage, GameObject_Base target, float hitTime
	)
	{
		PlayerID = id;
		Weapon = weapon;
		Damage = damage;
		Target = target;
		HitTime = hitTime;
	}
}
