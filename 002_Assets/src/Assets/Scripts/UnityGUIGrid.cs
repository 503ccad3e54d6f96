/*
 * Places immediate-mode GUI controls on a grid of 9 columns by 10 rows covering the screen, so
 * callers give cell indices instead of pixels. Cell size is computed once, in the static
 * constructor.
 */
using UnityEngine;



public static class GUIGrid
{
    const int Rows = 10;
    const int Columns = 9;

    static int cellWidth;
    static int cellHeight;

    static GUIGrid()
    {
        // Integer division drops the remainder. On a 1920x1080 screen, cells are 213x108, leaving
        // 3 pixels unused at the right edge.
        cellWidth = Screen.width / Columns;
        cellHeight = Screen.height / Rows;
    }

    public static bool Button(int column, int row, string label)
    {
        return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
    }

    /// <summary>
    /// width and height count cells, so Button(0, 9, 9, 1, label) spans the whole bottom row.
    /// </summary>
    public static bool Button(int column, int row, int width, int height, string label)
    {
        return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
    }

    public static bool RepeatButton(int column, int row, string label)
    {
        return GUI.RepeatButton(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
    }


    public static void Box(int column, int row, string label)
    {
        GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
    }

    public static void Box(int column, int row, int width, int height, string label)
    {
        GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
    }

    /// <summary>
    /// Returns the edited text. The caller must store it and pass it back on the next GUI pass, or
    /// typed input is lost.
    /// </summary>
    public static string TextField(int column, int row, string label)
    {
        return GUI.TextField(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
    }
}
