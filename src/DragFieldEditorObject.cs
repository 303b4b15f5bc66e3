/*
 * A draggable map-editor object: enemies, obstacles, generators and other types, each sitting
 * either in a palette below y = -1 or on the field above it. Pressing a palette object clones a
 * numbered copy to stand in its place and registers the pressed object in the controller's
 * FieldObjects list. Dragging follows the mouse and remembers the nearest cell. A quick release
 * opens the type's settings panel; a longer one snaps to the cell, and a generator snaps outside a
 * field edge through SetGeneratorPosition. Numbers stay contiguous: DestroyObject raises
 * Action_DestroyObject, and each instance subscribed in OnEnable renumbers itself in ChangeNumber.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class DragFieldEditorObject : MonoBehaviour
{
    public FieldEditorObjectType Type;
    /// <summary>
    /// Centre of the cell nearest the object, refreshed on every drag frame and used as the snap
    /// target on release.
    /// </summary>
    Vector3 currentPosition;

    /// <summary>
    /// Copy cloned on press to take this object's place; null once the press is resolved or when no
    /// copy was made.
    /// </summary>
    [HideInInspector] public GameObject nextObject;
    /// <summary>
    /// Per-type index, kept within 0..999999 by SetObjectData; for generators it also picks the
    /// colour.
    /// </summary>
    public int Number = 0;
    public CellId CurrentCell;

    public string ObjectName;
    public string[] Objects;

    public AI_BaseBehaviourClass ShipClass;

    public SpriteRenderer Graphics;

    public Vector2 MinMaxTime = new Vector2();
    public Vector2 MinMaxSpeed = new Vector2();
    public Direction Direction;

    void Start()
    {
        // Any number other than 1 or 2, including 0, keeps the default sprite name.
        if (Type == FieldEditorObjectType.enemy)
        {
            string shipGraphics = "Ship_Unity_lvl10_Dreadnought";
            switch (Number)
            {
                case 1:
                    {
                        shipGraphics = "Ship_Unity_lvl1_LightCorvette";
                        break;
                    }
                case 2:
                    {
                        shipGraphics = "Ship_Unity_lvl2_Corvette";
                        break;
                    }
                default:
                    break;
            }

            Graphics.sprite = DataLoader.LoadShipSprite(shipGraphics, new Vector2(1, 1));
        }
    }
    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so disabled or destroyed objects stop
        // renumbering.
        MapFieldEditorController.Action_DestroyObject += ChangeNumber;
    }


    void OnDisable()
    {
        MapFieldEditorController.Action_DestroyObject -= ChangeNumber;
    }

    /// <summary>
    /// Time.time at press; OnMouseUp compares against it to tell a click from a drag.
    /// </summary>
    private float clickTimer = 0f;
    /// <summary>
    /// Position at press, restored when the release counts as a click.
    /// </summary>
    Vector2 startPosition;
    void OnMouseDown()
    {
        if (!MapFieldEditorController.Instance.isRaycastPossible())
            return;

        startPosition = transform.position;
        clickTimer = Time.time;

        // Only a palette object that has no copy yet clones one, carrying the next number. Enemies
        // never clone. Example: a palette obstacle numbered 3 leaves a copy numbered 4 behind and
        // is itself the one being placed.
        if (nextObject == null && Type != FieldEditorObjectType.enemy && Type != FieldEditorObjectType.generator)
        {
            if (transform.position.y < -1)
                BuildNextObj(Number + 1);
        }

        // Generators always clone. From the palette the copy takes the next number; on the field
        // it keeps the same number, so several generators can share one number.
        if (Type == FieldEditorObjectType.generator)
        {
            int number = Number;
            if (transform.position.y < -1)
                number = Number + 1;
            BuildNextObj(number);
        }
    }

    void OnMouseDrag()
    {
        if (!MapFieldEditorController.Instance.isRaycastPossible())
            return;
        // The nearest cell is taken before this frame's move, so currentPosition trails the cursor
        // by one frame.
        MapCell_Base cell = GameField.GetNearestCell(this.transform.position);
        this.currentPosition = cell.gameObject.transform.position;
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint returns the camera's depth, so z is reset to keep the object on the
        // field plane.
        pos.z = 0.0f;
        this.transform.position = pos;
    }

    void OnMouseUp()
    {
        if (!MapFieldEditorController.Instance.isRaycastPossible())
            return;

        // A release within 0.15 s counts as a click: the spawned copy is discarded, the object
        // goes back (a palette object leaves the field objects again), and its settings panel
        // opens.
        if ((Time.time - this.clickTimer) <= 0.15f)
        {
            if (this.nextObject != null)
                Destroy(this.nextObject);

            this.transform.position = startPosition;
            if (transform.position.y < -1)
                MapFieldEditorController.Instance.FieldObjects.Remove(this);
            switch (Type)
            {
                case FieldEditorObjectType.enemy:
                    MapFieldEditorController.Instance.OpenShipPanel(this);
                    break;
                case FieldEditorObjectType.obstacle:
                    MapFieldEditorController.Instance.OpenObstaclesPanel(this);
                    break;
                case FieldEditorObjectType.generator:
                    MapFieldEditorController.Instance.OpenAsteroidsGeneratorPanel(this);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // A generator dropped where it can take an edge stays on the field and its copy goes
            // back to the palette. Otherwise the copy takes this object's number and place in the
            // level, and this object is destroyed.
            if (Type != FieldEditorObjectType.generator)
            {
                currentPosition.z = -1.0f;
                this.transform.position = currentPosition;
                MapFieldEditorController.Instance.FieldObjects.Add(this);
                // The cell is read after snapping, so it is the cell the object now sits on.
                this.CurrentCell = GameField.GetNearestCell(this.transform.position).Id;
                this.nextObject = null;
            }
            else
            {
                if (SetGeneratorPosition())
                {
                    // The copy is registered as a field object whether it was made in the palette
                    // or left on the field.
                    MapFieldEditorController.Instance.FieldObjects.Add(nextObject.GetComponent<DragFieldEditorObject>());
                    this.nextObject = null;
                }
                else
                {
                    // The copy takes back this object's number, undoing the +1 it got when cloned
                    // from the palette.
                    SetObjectData(nextObject, Number);
                    MapFieldEditorController.Instance.FieldObjects.Add(nextObject.GetComponent<DragFieldEditorObject>());
                    // RemoveAll drops every entry for this object, because BuildNextObj and
                    // earlier releases may each have added it.
                    MapFieldEditorController.Instance.FieldObjects.RemoveAll(o => o == this);
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// With no cell given, it uses the cell nearest the object and moves the object onto the
    /// recorded cell centre. Neighbours are checked left, right, up, down; the first missing one
    /// marks the edge. The generator moves 0.75 cell past that edge, its second child is rotated,
    /// and Direction points back into the field. Example: a cell with no left neighbour puts the
    /// generator 0.75 × CellSize to its left, at angle 0, facing Right. For a top-left corner, left
    /// wins. An interior cell returns false and leaves the object on the cell.
    /// </summary>
    public bool SetGeneratorPosition(MapCell_Base cell = null)
    {
        if (cell == null)
        {
            cell = GameField.GetNearestCell(this.transform.position);
            this.transform.position = currentPosition;
        }

        if (cell.GetCell(Direction.Left) == null)
        {
            transform.Translate(Vector3.left * GameConstants.CellSize * 0.75f);
            CurrentCell = cell.Id;
            this.transform.GetChild(1).localEulerAngles = new Vector3(0, 0, 0);
            Direction = Direction.Right;
            return true;
        }
        else if (cell.GetCell(Direction.Right) == null)
        {
            transform.Translate(Vector3.right * GameConstants.CellSize * 0.75f);
            CurrentCell = cell.Id;
            this.transform.GetChild(1).localEulerAngles = new Vector3(0, 0, 180);
            Direction = Direction.Left;
            return true;
        }
        else if (cell.GetCell(Direction.Up) == null)
        {
            transform.Translate(Vector3.up * GameConstants.CellSize * 0.75f);
            CurrentCell = cell.Id;
            this.transform.GetChild(1).localEulerAngles = new Vector3(0, 0, -90);
            Direction = Direction.Down;
            return true;
        }
        else if (cell.GetCell(Direction.Down) == null)
        {
            transform.Translate(Vector3.down * GameConstants.CellSize * 0.75f);
            CurrentCell = cell.Id;
            this.transform.GetChild(1).localEulerAngles = new Vector3(0, 0, 90);
            Direction = Direction.Up;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clones this object at its own position and rotation, then numbers the clone.
    /// </summary>
    public GameObject BuilNewObject(int number)
    {
        GameObject newObject = Instantiate(gameObject, transform.position, transform.rotation);
        SetObjectData(newObject, number);
        return newObject;
    }

    /// <summary>
    /// Registers this object as placed before cloning. Instantiate without a position gives the
    /// clone this object's pose.
    /// </summary>
    private void BuildNextObj(int number)
    {
        MapFieldEditorController.Instance.FieldObjects.Add(this);
        nextObject = Instantiate(gameObject);
        SetObjectData(nextObject, number);
    }

    /// <summary>
    /// Clones copy every field, so nextObject is cleared on the target. The colour branch reads
    /// this object's Type, which matches the clone's. Generator colours come from GetColor, so
    /// numbers past the palette repeat the last colour.
    /// </summary>
    private void SetObjectData(GameObject obj, int number)
    {
        var dragObj = obj.GetComponent<DragFieldEditorObject>();
        dragObj.Number = Mathf.Clamp(number, 0, 999999);
        dragObj.nextObject = null;

        if (Type == FieldEditorObjectType.generator)
        {
            var graphics = obj.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
            graphics.color = MapFieldEditorAsteroidsGenerators.GetColor(dragObj.Number);
        }
    }

    private void ChangeNumber(int destroyedNumber, FieldEditorObjectType type)
    {
        // When an object with a lower number of the same type is destroyed, higher numbers shift
        // down by one to stay contiguous. Generators are skipped, since several can share one
        // number, and so are nebulas, whose number is their type.
        if (type == Type && Number > destroyedNumber)
        {
            if (Type == FieldEditorObjectType.generator || Type == FieldEditorObjectType.nebula)
                return;

            Number -= 1;
            this.SetObjectData(gameObject, Number);
        }
    }

    public void DestroyObject()
    {
        // Objects in the palette are never destroyed, nor enemies and the start point markers. A
        // generator in the palette just steps its next number back by one.
        if (Type != FieldEditorObjectType.enemy && Type != FieldEditorObjectType.player)
        {
            if (transform.position.y > -1f)
            {
                // Broadcast before destroying. This object also hears it, but its Number is not
                // greater than itself, so it stays unchanged. Example: obstacles 1, 2, 3, 4 with 2
                // destroyed become 1, 2, 3, and a palette obstacle holding next number 5 becomes
                // 4.
                MapFieldEditorController.Action_DestroyObject(Number, Type);
                Destroy(gameObject);
            }
        }

        if (Type == FieldEditorObjectType.generator)
        {
            if (transform.position.y < -1f)
                this.SetObjectData(gameObject, Number - 1);
        }
    }

    /// <summary>
    /// Matches the text against the enum names; no match leaves ShipClass unchanged.
    /// </summary>
    public void SetShipClass(Text text)
    {
        foreach (AI_BaseBehaviourClass value in System.Enum.GetValues(typeof(AI_BaseBehaviourClass)))
        {
            if (text.text == value.ToString())
            {
                this.ShipClass = value;
                break;
            }
        }
    }

    public void ResetGraphicsRotation()
    {
        // Unity's bool check skips an unassigned or destroyed renderer.
        if (Graphics)
            Graphics.transform.localEulerAngles = Vector3.zero;
    }
}
