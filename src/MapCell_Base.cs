/*
 * A map grid cell that stores its id, the object occupying it, the object routed through it and up
 * to five linked cells with their positions. Setting CurrentObject recolours the cell's sprite by
 * what occupies it, and VisualizeCell shows or hides that sprite. A child sprite built in Awake
 * gives a highlight that Hightlight fades in one step per call and Downlight clears.
 */
using UnityEngine;

public class MapCell_Base : MonoBehaviour {

    #region Characteristics

    [SerializeField] private CellId id;
    public CellId Id
    {
        get { return id; }
        set { id = value; }
    }
    
    private GameObject currentCellObject;
    public GameObject CurrentObject
    {
        get { return currentCellObject; }
        set
        {
            // The colour shows occupancy: one colour for an underway obstacle, another for any
            // other object, and a third for an empty cell.
            currentCellObject = value;
            if (value != null)
            {
                MapObstacle obstacle = value.GetComponent<MapObstacle>();
                if (obstacle && obstacle.ObstacleType == MapObstacleType.underway)                                
                    GetComponent<SpriteRenderer>().color = new Color(0.96f, 0.02f, 0.25f);                                 
                else                
                    GetComponent<SpriteRenderer>().color = new Color(0.17f, 0.12f, 0.13f);                
            }
            else
                GetComponent<SpriteRenderer>().color = new Color(0.02f, 0.96f, 0.91f);                
        }
    }

    private GameObject routedObject;
    public GameObject RoutedObject
    {
        get { return routedObject; }
        set { routedObject = value; }
    }

    [SerializeField] Sprite _hightlighter;
    SpriteRenderer _hightlightRenderer;
    float _passedTime = 0f;

    /// <summary>
    /// Indexed by Direction cast to int, or by a raw location number in the overloads. SetCell
    /// fills the same slot here and in m_CellsPositions.
    /// </summary>
    [SerializeField] private MapCell_Base[] m_Cells = new MapCell_Base[5];
    public MapCell_Base[] Cells
    {
        get { return m_Cells; }
    }
    [SerializeField] private Vector2[] m_CellsPositions = new Vector2[5];

    #endregion

    private bool _isFaded = true;
    private float _fadingTime = 0.3f;

    void Awake()
    {
        // The highlight child sits on the cell's origin and starts transparent, and the cell
        // sprite starts hidden.
        GameObject go = new GameObject();
        go.transform.SetParent(transform);
        go.transform.localPosition = Vector3.zero;
        _hightlightRenderer = go.AddComponent<SpriteRenderer>();
        _hightlightRenderer.sortingLayerName = "Middle";
        _hightlightRenderer.sprite = _hightlighter;
        Downlight();
        VisualizeCell(false);        
    }
    
    public MapCell_Base GetCell(Direction dir = Direction.Current)
    {
        return m_Cells[(int)dir];
    }
    public MapCell_Base GetCell(int locationNumber)
    {
        return m_Cells[locationNumber];
    }

    public Vector2 GetCellPosition(Direction dir = Direction.Current)
    {
        return m_CellsPositions[(int)dir];
    }
    public Vector2 GetCellPosition(int locationNumber)
    {
        return m_CellsPositions[locationNumber];
    }

    public void SetCell(Direction dir, MapCell_Base cell)
    {
        SetCell((int)dir, cell);
    }
    public void SetCell(int number, MapCell_Base cell)
    {
        m_Cells[number] = cell;
        // The position is copied at link time, so if the linked cell moves later this entry is
        // stale.
        m_CellsPositions[number] = cell.transform.position;
    }

    public void VisualizeCell(bool isActive, float timer = 0f)
    {
        GetComponent<SpriteRenderer>().enabled = isActive;
        if(timer > 0)
            Invoke("hideCell", timer);
    }

    void hideCell()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }

    public void Hightlight()
    {
        Color hightlight = _hightlightRenderer.color;
        // Each call raises alpha by deltaTime/0.3 until 0.3 s have passed in total. At 60 fps that
        // is about 0.056 per frame, or about full after 18 frames.
        _passedTime += Time.deltaTime;
        if (_passedTime < _fadingTime)
        {
            hightlight.a += Time.deltaTime / _fadingTime;
        }

        if (CreateSingletonGameObject<GlobalGameController>.Instance.GameState == GameState.BattlePause
            || CreateSingletonGameObject<GlobalGameController>.Instance.GameState == GameState.GamePause
            || CreateSingletonGameObject<GlobalGameController>.Instance.GameState == GameState.BattleAndGamePaused
            )
        {           
            // Any pause state forces alpha and elapsed time back to 0, so the fade starts over
            // once play resumes.
            hightlight.a = 0;
            _passedTime = 0f;
        }

        _hightlightRenderer.color = hightlight;
    }
    public void Downlight()
    {
        // Resetting the elapsed time lets the next Hightlight call fade in from the start.
        _passedTime = 0f;
        Color hightlight = _hightlightRenderer.color;
        hightlight.a = 0;
        _hightlightRenderer.color = hightlight;
    }
}
