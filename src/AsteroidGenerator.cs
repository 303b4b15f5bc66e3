/*
 * Spawns moving obstacles from a set of hidden templates at random intervals. Init builds one
 * inactive template per name, each placed on a random cell from the given list, and stores the
 * direction, delay range and speed range. The loop started in Start waits out the timer, then
 * clones a random template onto a random cell's position, offsets it against the direction of
 * travel, registers it with the battle controller when one exists, and starts it with a velocity
 * along that direction. The loop needs non-empty cell and template lists, which Init fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AsteroidGenerator : MonoBehaviour
{
    Direction direction;
    Vector2 minMaxTimeRange;
    Vector2 minMaxSpeed;

    /// <summary>
    /// Seconds left until the next spawn. The routine counts it down each frame and redraws it from
    /// minMaxTimeRange after every spawn.
    /// </summary>
    [Saved] float timer;

    /// <summary>
    /// Inactive templates that are only ever cloned. Clones get their own lifetime, and
    /// DestroyAllAsteroids removes only these templates.
    /// </summary>
    List<GameObject> asteroids = new List<GameObject>();
    List<CellId> cells = new List<CellId>();

	void Start ()
    {
        StartCoroutine(GeneratorRoutine());
        foreach (GameObject asteroid in asteroids)
        {
            asteroid.SetActive(false);
        }
    }

    public void Init(Direction dir, List<string> asteroidsNames, List<CellId> cls, Vector2 time, Vector2 speed)
    {
        direction = dir;
        minMaxTimeRange = time;
        minMaxSpeed = speed;
        cells = cls;
        // Draws the first delay from the range. For example, a range of (3, 8) gives a first spawn
        // between 3 and 8 seconds after the loop starts.
        timer = Random.Range(minMaxTimeRange.x, minMaxTimeRange.y);
        for (int i = 0; i < asteroidsNames.Count; i++)
        {
            string asteroidName = asteroidsNames[i];
            TextAsset asteroidFile = DataLoader.LoadDataFile(asteroidName, AssetBundleType.obstacles, "Obstacles/BaseObstacle");
            ObstacleData data = JsonBuilder.LoadData(new ObstacleData (), asteroidFile);
            // Each template gets its own random cell. Clones are later placed on a freshly drawn
            // cell, not on the template's cell.
            CellId cell = cells[Random.Range(0, cells.Count)];
            GameObject res = MapBuilder.BuildObstacle(data, cell, 1, true, i);
            res.SetActive(false);
            asteroids.Add(res);
        }
    }

    IEnumerator GeneratorRoutine()
    {
        while (true)
        {
	        // The timer is reduced only after yielding, so each frame's deltaTime is subtracted
	        // once. If the timer is already zero or below, the spawn happens in the same frame.
	        while (timer > 0)
	        {
	            yield return null;
	            timer -= Time.deltaTime;
	        }

            // The next delay is drawn before spawning, so the interval is measured from this
            // spawn.
            timer = Random.Range(minMaxTimeRange.x, minMaxTimeRange.y);

            Vector3 pos = transform.position;
            CellId cell = cells[Random.Range(0, cells.Count)];
            pos = (Vector3)GameField.GetCell(cell).GetCellPosition();
            // The integer Random.Range excludes its upper bound, so nm is in 0..Count-1.
            int nm = Random.Range(0, asteroids.Count);
            GameObject newAsteroid = Instantiate(asteroids[nm], pos, Quaternion.identity);
            newAsteroid.SetActive(true);
            // Each clone removes itself after 180 seconds, whether or not it has left the field.
            Destroy(newAsteroid, 180f);
            // DataName is copied from the template to the clone explicitly.
            string dataName = asteroids[nm].GetComponent<Asteroid>().DataName;
            Asteroid asteroidScript = newAsteroid.GetComponent<Asteroid>();
            asteroidScript.DataName = dataName;

            if (BattleController.Instance != null)
            {
                BattleController.Instance.Asteroids.Add(asteroidScript);
            }

            // Every case moves the clone opposite to its travel direction. Down and Left shift it
            // by the asteroid's own height or width in cells; Up and Right shift it by one cell.
            // For example, a clone 3 cells tall moving Down starts 3 cells above the chosen cell.
            switch (direction)
            {
                case Direction.Down:
                    newAsteroid.transform.Translate(Vector3.up * asteroidScript.Cells.y * GameConstants.CellSize);
                    break;
                case Direction.Up:
                    newAsteroid.transform.Translate(Vector3.down * GameConstants.CellSize);
                    break;
                case Direction.Right:
                    newAsteroid.transform.Translate(Vector3.left * GameConstants.CellSize);
                    break;
                case Direction.Left:
                    newAsteroid.transform.Translate(Vector3.right * asteroidScript.Cells.x * GameConstants.CellSize);
                    break;
            }
            asteroidScript.StartAsteroid(GetVelocity(), direction);
        }
    }

    /// <summary>
    /// Returns a unit vector for the direction scaled by a random speed from minMaxSpeed. Any other
    /// direction value gives a zero velocity.
    /// </summary>
    Vector2 GetVelocity()
    {
        Vector2 speed = Vector2.zero;
        switch (direction)
	    {
            case Direction.Down:
                speed = Vector2.down * Random.Range(minMaxSpeed.x, minMaxSpeed.y);
                break;
            case Direction.Up:
                speed = Vector2.up * Random.Range(minMaxSpeed.x, minMaxSpeed.y);
                break;
            case Direction.Right:
                speed = Vector2.right * Random.Range(minMaxSpeed.x, minMaxSpeed.y);
                break;
            case Direction.Left:
                speed = Vector2.left * Random.Range(minMaxSpeed.x, minMaxSpeed.y);
                break;
	    }
        return speed;
    }

    public void DestroyAllAsteroids()
    {
        foreach (GameObject asteroid in asteroids)
        {
            if (asteroid != null)
            {
                Destroy(asteroid);
            }
        }
    }
}
