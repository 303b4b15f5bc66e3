using System;

/// <summary>
/// Column/row position of a battle grid cell. The grid is 20 columns by 10 rows and
/// CellId = row * 20 + column, so x = id % 20 (column) and y = id / 20 (row). The fields are floats
/// because callers shift x by half a cell to get the centre of a multi-cell ship.
/// </summary>
[Serializable]
public class Coordinate
{
    public const int Columns = 20;
    public const int Rows = 10;

    public float x;
    public float y;

    public Coordinate(CellId cellId)
    {
        var id = (int)cellId;
        x = id % Columns;
        y = id / Columns;
    }

    /// <summary>
    /// Cell under this coordinate; fractional values are truncated. Outside the grid gives
    /// CellId.Unattainable.
    /// </summary>
    public CellId GetCellId()
    {
        return GetCellId((int)x, (int)y);
    }

    /// <summary>
    /// Cell at the given column and row, or CellId.Unattainable outside the 20x10 grid.
    /// </summary>
    public static CellId GetCellId(int x, int y)
    {
        if (x < 0 || x >= Columns || y < 0 || y >= Rows)
        {
            return CellId.Unattainable;
        }
        return (CellId)(byte)(y * Columns + x);
    }

    /// <summary>
    /// Number of single-cell steps between the two coordinates on the grid, where ships move only
    /// along rows and columns: the Manhattan distance |dx| + |dy|.
    /// </summary>
    public static int GetRelativeDistance(Coordinate first, Coordinate second)
    {
        return (int)(Math.Abs(first.x - second.x) + Math.Abs(first.y - second.y));
    }
}
