/// <summary>
/// Enemy controller whose Init is empty, so none of the base set-up (tag, selection colliders)
/// happens.
/// </summary>
public class EnemyController_Empty : EnemyController
{
    public override void Init()
    {

    }
}
