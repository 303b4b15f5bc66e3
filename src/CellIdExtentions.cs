/*
 * Renders a text picture of the 20-column battle grid, marking route and filled cells, and
 * converts between CellId and Coordinate in both directions. The grid is printed row by row from
 * top to bottom, with one tab-padded marker per cell.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class CellIdExtentions
{
    //Строим поле ячеек. Пустые, заполненные и маршрутные ячейки
    public static string GetFieldView(this IEnumerable<CellId> routeCells, IEnumerable<CellId> filledCells)
    {
        var result = new StringBuilder();
        // A null filled set counts as empty, so then only route markers appear.
        filledCells = filledCells ?? new List<CellId>();

        var liters = new[] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };

        for (var i = 1; i <= Coordinate.Columns; i++) result.AppendFormat("\t{0}\t", i.ToString("00"));

        result.AppendLine();
        //Перебираем строки поля
        for (var row = 9; row >= 0; row--)
        {
            //Перебираем элементы строки
            for (var column = 0; column < Coordinate.Columns; column++)
            {
                // Same formula as Coordinate: row 1, column 3 gives cell 23.
                var cell = (CellId)(row * Coordinate.Columns + column);

                //Формируем информацию для текущей ячейки
                var cellString = "...";
                // Route is checked first, so a cell in both sets shows as route.
                if (routeCells.Contains(cell))
                    cellString = ".'.";
                else if (filledCells.Contains(cell)) cellString = ".|.";

                result.AppendFormat("\t{0}\t", cellString);
            }

            // Row 9 is printed first, so the top line ends with J and the last with A.
            result.AppendFormat("{0,10}\n", liters[row]);
        }

        return result.ToString();
    }
}

//Этот класс для соответствия координат клеткам в игре.
public static class CoordinateExtension
{
    public static Coordinate ToCoordinate(this CellId cellId)
    {
        return new Coordinate(cellId);
    }

    public static CellId ToCellId(this Coordinate coordinate)
    {
        // Goes through GetCellId, so fractional positions are truncated and points off the 20x10
        // grid come back as CellId.Unattainable.
        return coordinate.GetCellId();
    }
}
