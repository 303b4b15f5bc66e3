/*
 * Destroys whatever enters its trigger: the whole asteroid when the collider belongs to one,
 * otherwise the collider's own object.
 */
using UnityEngine;

public class ObjectDestructor : MonoBehaviour
{
    void OnTriggerEnter2D (	Collider2D col	)
    {
        Asteroid asteroid = col.GetComponentInParent <Asteroid> ();

        if ( asteroid	!= null	) {
            Destroy(	asteroid.gameObject	);
        }
        else {
            Destroy(	col.gameObject	);
        }
    }
}
