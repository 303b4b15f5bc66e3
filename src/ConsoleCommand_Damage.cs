/*
 * Damages an object the user clicks after issuing the command. StartCommand shows "Select object"
 * and starts waitObject, which waits for a left click, raycasts under the cursor and passes the
 * amounts to the hit object's SetDamage. A single number damages HP, shield and crew alike. "HP",
 * "Shield" or "Crew" followed by a number damages only that one.
 */
using UnityEngine;

public class ConsoleCommand_Damage : ConsoleCommandBase
{
    public override void StartCommand(int nm) 
    {
        m_resultText = "Select object";
        DebugConsole.Instance.Action_Console(this);
        // waitObject takes (shield, hp, crew), so the one value fills all three.
        StartCoroutine(waitObject(nm, nm, nm));
    }
    public override void StartCommand(string firstStr, string secondStr)
    {
        var nm = -1;
        // TryParse writes 0 on failure, so only negative numbers are rejected below, and a
        // non-numeric value gives 0 damage.
        int.TryParse(secondStr, out nm);

        if (nm < 0)
        {
            m_resultText = "Not supported command";
            DebugConsole.Instance.Action_Console(this);
            return;
        }

        if (firstStr == "HP")
        {
            // Arguments are placed in waitObject's (shield, hp, crew) order, so "HP 10" gives (0,
            // 10, 0).
            StartCoroutine(waitObject(0, nm, 0));
            m_resultText = "Select object";
            DebugConsole.Instance.Action_Console(this);
        }
        if (firstStr == "Shield")
        {
            StartCoroutine(waitObject(nm, 0, 0));
            m_resultText = "Select object";
            DebugConsole.Instance.Action_Console(this);
        }
        if (firstStr == "Crew")
        {
            StartCoroutine(waitObject(0, 0, nm));
            m_resultText = "Select object";
            DebugConsole.Instance.Action_Console(this);
        }
    }

    private System.Collections.IEnumerator waitObject(int shield, int hp, int crew)
    {
        while (true)
        {
            // Polls once per frame until the left button goes down, then raycasts in that same
            // frame.
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }

            yield return null;
        }

        var target = raycastScene();
        if (target)
        {
            // SetDamage takes hp first, unlike waitObject's parameter order.
            target.SetDamage(hp, shield, crew);
        }
    }

    /// <summary>
    /// Raycast Scene
    /// </summary>
    /// <returns></returns>
    private GameObject_Base raycastScene()
    {
        GameObject_Base target = null;


        // Converts the mouse position to world space and casts along the camera's forward axis to
        // find the 2D collider under the cursor.
        var pos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
        RaycastHit2D hit = Physics2D.Raycast(pos, Camera.main.transform.forward);

        if (hit)
        {
            // The target is read from the nearest Rigidbody2D on the hit object or its parents, so
            // clicks on child colliders still reach the whole ship.
            Rigidbody2D owner = hit.transform.gameObject.GetComponentInParent(typeof(Rigidbody2D)) as Rigidbody2D;
            if (!owner)
            {
                owner = hit.transform.gameObject.GetComponent<Rigidbody2D>();
            }

            if (!owner)
            {
                return null;
            }

            target = owner.gameObject.GetComponent<GameObject_Base>();
        }

        return target;
    }

}
