/*
 * Throws a piece of debris and fades it out. Activation detaches the object from its parent and
 * gives it a velocity and a random spin. A coroutine then waits, lowers the sprite's alpha to zero
 * over the dissolution time and destroys the object. ActivateDebris must run before the coroutine
 * starts, because it fetches the Rigidbody2D and SpriteRenderer that the coroutine uses.
 */
using System.Collections;
using UnityEngine;

public class Debris : MonoBehaviour
{
    [SerializeField] private bool m_selfActivate;

    [SerializeField] private float m_noChangesTime = 2f;
    [SerializeField] private float m_dissolutionTime = 5f;

    [SerializeField] private Vector2 m_startVelocity;

    [SerializeField] private Vector2 m_minMaxTorque = new Vector2(-0.5f, -1.25f);


    Rigidbody2D rig;
    SpriteRenderer rend;

    void Start()
    {
        if (m_selfActivate) { ActivateDebris(); }
    }

    public void ActivateDebris(Vector2 vel = new Vector2())
    {
        this.transform.parent = null;

        rig = GetComponent<Rigidbody2D>();
        rend = GetComponent<SpriteRenderer>();

        // The caller's velocity is scaled by a random factor from 0.25 to 1.25, so (4,0) becomes
        // anything from (1,0) to (5,0), and is then added to m_startVelocity; the default zero
        // vector leaves only m_startVelocity.
        vel *= Random.Range(0.25f, 1.25f);

        rig.velocity = m_startVelocity + vel;
        rig.AddTorque(Random.Range(m_minMaxTorque.x, m_minMaxTorque.y), ForceMode2D.Impulse);

        StartCoroutine(debrisRoutine());
    }

    IEnumerator debrisRoutine()
    {
        yield return new WaitForSeconds(m_noChangesTime);

        var timer = m_dissolutionTime;

        while (timer > 0)
        {
            var clr = rend.color;
            // Alpha falls linearly from 1: with a 5 s dissolution time it is 0.5 after 2.5 s. A
            // dissolution time of 0 or less skips the loop, and the object is destroyed at once.
            clr.a = timer / m_dissolutionTime;

            rend.color = clr;

            timer -= Time.deltaTime;
            yield return null;
        }

        Destroy(gameObject);
    }
}
